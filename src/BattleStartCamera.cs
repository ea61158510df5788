/*
 * Runs a one-time boss intro when the player first passes the x of Pos_List[0]. Each step starts
 * the next from a tween's OnComplete callback. The camera follows a helper transform that starts
 * on the player, pans to the boss while the boss HP bar fills, zooms in, shows the start
 * animation, and switches to boss music. It then zooms back out and pans back, after which input
 * and the boss are enabled. Duration_List needs at least five entries, indexed 0 to 4.
 */
using DG.Tweening;
using ZalveTor;
using UnityEngine;

public class BattleStartCamera : CameraScript
{

    #region Variable

    [SerializeField] private GameObject battleStartAnim;
    [SerializeField] private PlayerControl playerControl;
    [SerializeField] private EnemyUnit boss;
    [SerializeField] private HPBar boss_HPBar;

    /// <summary>
    /// One-shot latch that keeps the intro from replaying on later physics frames.
    /// </summary>
    [SerializeField] private bool IsPlayed;

    [SerializeField] private Transform Camera_Target;

    #endregion

    #region Unity

    public void Start()
    {
        playerControl = PlayerControl.instance;
    }

    public void FixedUpdate()
    {
        if (!IsPlayed)
        {
            if (playerControl.transform.position.x > Pos_List[0].position.x)
            {
                IsPlayed = true;
                Play();
            }
        }
    }

    #endregion

    #region Fuction(DataOnly)
    public override void Play()
    {
        base.Play();
        AudioManager.instance.StopBGM();
        AudioManager.instance.PlaySE("SE_Appearance");
        // The helper target starts on the player, so switching the follow target does not jump the
        // view.
        Camera_Target.transform.position = playerControl.transform.position;
        ChangeFollow(Camera_Target);
        CameraControl.instance.SetBorder(5);
        print("執行戰鬥開場動畫");
        // Player control is switched off here. Input comes back only in EmptyAction through
        // inputControl.Enable().
        playerControl.OnDisable();
        Target.orthographicSize = 4.16f;
        float value = 0;
        // Tweens a throwaway value from 0 to 1 purely as a timer: Action_0 runs after
        // Duration_List[0] seconds.
        DOTween.To(() => value, x => value = x, 1, Duration_List[0])
        .OnComplete(() => { Action_0(); });

    }
    public void Action_0()
    {
        Camera_Target.DOMoveX(boss.transform.position.x, Duration_List[1]).OnComplete(() => { Action_1(); });
        boss_HPBar.gameObject.SetActive(true);
        boss_HPBar.SetDoTweenHP(boss.currentHealth, boss.maxHealth, Duration_List[1]);
    }

    public void Action_1()
    {
        CameraZoom(2.5f, Duration_List[2], Action_2);
    }

    public void Action_2()
    {
        battleStartAnim.SetActive(true);
        float value = 0;
        DOTween.To(() => value, x => value = x, 1, Duration_List[3])
        .OnComplete(() => { Action_3(); });
    }

    public void Action_3()
    {
        AudioManager.instance.SetBGM("BOSS_bgm_00");
        CameraZoom(4.16f, Duration_List[4], Action_4);
    }

    public void Action_4()
    {
        // The pan back reuses Duration_List[1], the same duration as the pan to the boss.
        Camera_Target.DOMoveX(playerControl.transform.position.x, Duration_List[1]).OnComplete(() => { EmptyAction(); });
    }

    public void EmptyAction()
    {
        playerControl.inputControl.Enable();
        boss.isEnable = true;
        print("播放結束boss開始運作");
        // The player is placed at x 71 before the camera follows them again.
        playerControl.transform.position = new Vector3(71, playerControl.transform.position.y, playerControl.transform.position.z);
        ChangeFollow(playerControl.transform);
    }
    #endregion
}
