/*
 * Shows an animated dots icon above a nearby NPC and plays that NPC's Naninovel script when Talk
 * is pressed. Show and Hide set or clear the target, and FixedUpdate keeps the icon 2.2 units
 * above it. Talk does nothing while no target is set. The icon has its own input controller, which
 * Start enables.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Naninovel;
using UnityEngine.InputSystem; //載入新輸入系統
using Naninovel.UI;

public class TalkIcon : MonoBehaviour
{
    [SerializeField] NPC_Character target;
    [SerializeField] Text Info_txt;
    public PlayerInputController inputControl;

    void Start()
    {
        Info_txt.text = "...";
        Anim_0();

        inputControl = new PlayerInputController();
        inputControl.GamePlayer.Talk.started += Talk;
        inputControl.Enable();

    }

    public async void Talk(InputAction.CallbackContext obj)//如果與物件接近時，下圖標點下去會出現一段文字
    {
        if (target != null)
        {
            PlaySprict();
        }
    }

    public async void PlaySprict()
    {
        print("target.IsStory:" + target.IsStory);
        print("PlayerManager.instance.m_Data.Progress:" + PlayerManager.instance.m_Data.Progress);
        print("target.StoryIndex:" + target.StoryIndex);
        if (target.IsStory)
        {
            bool IsPlay = false;
            for (int i = 0; i < target.StoryIndex.Count; i++)
            {
                // A story entry plays only when progress is exactly one below it: progress 2 with
                // StoryIndex [3, 5] plays script "3". The first match wins, and with no match the
                // NPC's normal script plays in talk mode.
                if (PlayerManager.instance.m_Data.Progress == target.StoryIndex[i] - 1)
                {
                    ManagerGroup.instance.StoryMode();
                    AVGManager.instance.Play(target.StoryIndex[i].ToString(), "");
                    IsPlay = true;
                    break;
                }
            }

            if (!IsPlay)
            {
                ManagerGroup.instance.NPC_TalkMode();
                AVGManager.instance.Play(target.scriptName, "");
            }
        }
        else
        {
            ManagerGroup.instance.NPC_TalkMode();
            AVGManager.instance.Play(target.scriptName, "");
        }
    }

    public void FixedUpdate()
    {
        if (target != null)
        {
            transform.position = target.transform.position + new Vector3(0, 2.2f, 0);
        }
    }

    public void Show(NPC_Character NPC)
    {
        target = NPC;
        transform.position = target.transform.position + new Vector3(0, 2.2f, 0);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (gameObject)
        {
            target = null;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Anim_0, Anim_1 and Anim_2 call each other on completion, cycling the text through one, two
    /// and three dots every half second without end.
    /// </summary>
    public void Anim_0()
    {
        Info_txt.DOText(".", 0.5f).OnComplete(() => Anim_1());
    }

    public void Anim_1()
    {
        Info_txt.DOText("..", 0.5f).OnComplete(() => Anim_2());
    }
    public void Anim_2()
    {
        Info_txt.DOText("...", 0.5f).OnComplete(() => Anim_0());
    }
}
