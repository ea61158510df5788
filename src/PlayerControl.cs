/*
 * Turns input actions into calls on the assigned PlayerUnit and keeps the camera following the
 * player. Start builds a new input controller, wires its button actions to handlers and points the
 * Cinemachine camera at this transform. Update samples the move vector, and FixedUpdate applies
 * it. The controller is not enabled here: StageMask disables it, calls SetPoint and enables it
 * again after its fade. SetPoint places the player at the teleport point whose ID TeleportPoint
 * stored in PlayerPrefs.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem; //載入新輸入系統
using Naninovel;
using UnityEngine.SceneManagement;

public class PlayerControl : MonoBehaviour
{
    private static PlayerControl s_Instance;


    public PlayerUnit player; //我們要讓控制器掌握玩家

    public PlayerInputController inputControl;
    public Vector2 inputDirection; //傳遞玩家的動作指令


    public static PlayerControl instance
    {
        get
        {
            // Finds the instance lazily by scanning the scene and caches it. If none exists, it
            // logs and returns null, so the next access searches again.
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(PlayerControl)) as PlayerControl;
                if (s_Instance == null)
                {
                    Debug.Log(
                        "Could not locate a PlayerControl object. \n You have to have exactly one PlayerControl in the scene.");
                }

            }

            return s_Instance;
        }
    }





    public async void Awake()
    {
        ManagerGroup.instance.AdventureMode();
    }

    public void Start()
    {
        //新輸入系統監聽玩家行為
        inputControl = new PlayerInputController();
        inputControl.GamePlayer.Jump.started += Jump; //跳躍
        inputControl.GamePlayer.Change_0.started += ChangeArm_0;
        inputControl.GamePlayer.Change_1.started += ChangeArm_1;
        inputControl.GamePlayer.Change_2.started += ChangeArm_2;
        inputControl.GamePlayer.Change_Normal.started += ChangeArm_Normal;
        inputControl.GamePlayer.Rush.started += Rush;
        inputControl.GamePlayer.Attack.started += Attack;

        //跟隨
        FindObjectOfType<CinemachineVirtualCamera>().Follow = transform;

    }

    public void Update()
    {
        //時時模擬玩家的輸入行為
        inputDirection = inputControl.GamePlayer.Move.ReadValue<Vector2>();
    }

    public void FixedUpdate()
    {
        //如果新輸入系統被Enable()啟用，則攝影機跟隨玩家
        if (inputControl.asset.enabled)
        {
            // The camera follows only while the input asset is enabled, so it holds still while
            // input is switched off.
            CameraControl.instance.BorderFollow(transform.position.x);
        }




        // Move is skipped while the player is hurt, attacking or rushing, so the unit gets no move
        // input in those states.
        if (!player.isHurt && !player.isAttack && !player.isRush)
        {
            Move();
        }
    }

    //當尚未回收記憶體時，必須取消輸入系統的監聽，防止記憶體不釋放的情形發生
    public void OnDisable()
    {
        inputControl.Disable();
    }

    public void ChangeArm_0(InputAction.CallbackContext obj)
    {
        player.ChangeArm(0);
    }
    public void ChangeArm_1(InputAction.CallbackContext obj)
    {
        player.ChangeArm(1);
    }
    public void ChangeArm_2(InputAction.CallbackContext obj)
    {
        player.ChangeArm(2);
    }

    public void ChangeArm_Normal(InputAction.CallbackContext obj)
    {
    }

    public void Jump(InputAction.CallbackContext obj)
    {
        player.Jump();
    }

    public void Attack(InputAction.CallbackContext obj)
    {
        if (player.isFrozen)
            return;

        player.Attack();
    }

    public void Move()
    {
        player.Move(inputDirection);
    }

    public void Rush(InputAction.CallbackContext obj)
    {
        player.Rush();
    }



    public void BackToTestStage(InputAction.CallbackContext obj)//回到測試關卡
    {
        DOTween.KillAll(false);
        StageManager.instance.ChangeStage("StageTest");
    }

    public bool IsSetPoint;//是否設置傳送點
    public void SetPoint()
    {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so with no stored value the point
        // with ID 0 is used.
        int TargetID = PlayerPrefs.GetInt("TeleportPoint");

        // 取得场景中的所有 TeleportPoint 物件
        TeleportPoint[] teleportPoints = FindObjectsOfType<TeleportPoint>();
        Debug.Log("TeleportPoint: " + TargetID);
        // 遍歷 teleportPoints 陣列，並尋找具有指定 ID 的 TeleportPoint 物件
        foreach (TeleportPoint tp in teleportPoints)
        {
            Debug.Log("Found TeleportPoint: " + tp.name);
            if (tp.ID == TargetID)
            {

                // 當找到時，利用 TeleportPoint 物件的 Transform 屬性取得其座標，並執行後續操作
                transform.position = tp.transform.position + new Vector3(0, 2, 0);
                break;
            }
        }
        // IsSetPoint becomes true even when no point matched, and in that case the position is
        // left unchanged.
        IsSetPoint = true;

    }

}
