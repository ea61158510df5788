/*
 * Changes stage when Talk is pressed while an object on the target layer overlaps this point. The
 * triggers set and clear IsHit, and Teleport consumes it; a story script may play instead of
 * leaving. The destination point ID is saved under the TeleportPoint key, which
 * PlayerControl.SetPoint reads in the next stage to place the player.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Naninovel.UI;


using ZalveTor;
using Naninovel;
using UnityEngine.InputSystem; //載入新輸入系統

public class TeleportPoint : MonoBehaviour
{
    [SerializeField]
    bool IsStory;
    [SerializeField]
    List<int> StoryIndex;

    // 定義傳送點的 ID
    public int ID;
    public int TargetID;
    public string StageName;
    [SerializeField]
    bool IsHit;
    [SerializeField]
    LayerMask targetLayer;//目標圖層

    public PlayerInputController inputControl;

    [SerializeField]
    BoxCollider2D Box2D;


    IEnumerator Start()
    {
        inputControl = new PlayerInputController();
        inputControl.GamePlayer.Talk.started += Teleport;
        inputControl.Enable();

        // The collider is enabled after a half-second wait rather than at once.
        yield return new WaitForSeconds(0.5f);
        Box2D.enabled = true;
    }

    private void OnDestroy()
    {
        inputControl?.Disable();
    }

    //讓玩家可以按下指定輸入指令後進行傳送
    public async void Teleport(InputAction.CallbackContext obj)
    {
        //不操作後面是能保持碰撞時按下可能觸發傳送的行為
        if (IsHit)
        {
            // IsHit is cleared first, so a press is handled once. The player then has to leave and
            // re-enter the trigger before another press counts.
            IsHit = false;
            AudioManager.instance.PlaySE("strange_wave");
            //如果玩家有劇情檔，先呈現劇情檔
            if (IsStory)
            {
                bool IsPlay = false;
                print("PlayerManager.instance.m_Data.Progress:" + PlayerManager.instance.m_Data.Progress);
                for (int i = 0; i < StoryIndex.Count; i++)
                {
                    print("StoryIndex:" + StoryIndex[i]);
                    // A story entry plays when progress is exactly one below it: progress 4 with
                    // StoryIndex [5] plays script "5", and no stage change happens on that press.
                    if (PlayerManager.instance.m_Data.Progress == StoryIndex[i] - 1)
                    {
                        ManagerGroup.instance.StoryMode();
                        AVGManager.instance.Play(StoryIndex[i].ToString(), "");
                        IsPlay = true;
                        print("HitA");
                        break;
                    }
                }

                //是否有播劇情檔
                if (!IsPlay)
                {
                    print("HitB");
                    // With an empty StageName the press does nothing more, though IsHit has
                    // already been cleared.
                    if (StageName.Length > 0)
                    {
                        inputControl.Disable();
                        PlayerPrefs.SetInt("TeleportPoint", TargetID);
                        // A negative TargetID sends the player to the Map stage, with the MapUI
                        // page open in story mode, instead of StageName.
                        if (TargetID < 0)
                        {
                            ManagerGroup.instance.StoryMode();
                            PageManager.instance.OpenNaninovelPage("MapUI");
                            StageManager.instance.ChangeStage("Map");
                        }
                        else
                        {
                            ManagerGroup.instance.AdventureMode();
                            StageManager.instance.ChangeStage(StageName);
                        }
                    }
                }
            }
            else//直接切換場景
            {
                if (StageName.Length > 0)
                {
                    inputControl.Disable();
                    PlayerPrefs.SetInt("TeleportPoint", TargetID);
                    if (TargetID < 0)
                    {
                        ManagerGroup.instance.StoryMode();
                        PageManager.instance.OpenNaninovelPage("MapUI");
                        StageManager.instance.ChangeStage("Map");
                    }
                    else
                    {
                        ManagerGroup.instance.AdventureMode();
                        StageManager.instance.ChangeStage(StageName);
                    }
                }
            }

        }
    }

    //碰撞啟動
    private void OnTriggerEnter2D(Collider2D other)
    {
        //區別主角
        if (((1 << other.gameObject.layer) & targetLayer) > 0)
        {
            // Reached only when the collider's layer bit is set in targetLayer: layer 8 gives 1 <<
            // 8 = 256, and that bit must be in the mask.
            IsHit = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (((1 << other.gameObject.layer) & targetLayer) > 0)
        {
            IsHit = false;
        }
    }
}
