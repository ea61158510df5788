/*
 * Drives one stage entry on the map: progress-based visibility, a fade-in sequence, hover
 * feedback, and a click that chooses between a story script, a boss level and a regular stage.
 * Init must run first. It stores the map and the ID that both DisplayCheck and StoryCheck switch
 * on, zeroes the alpha of the icon, field and text, and applies DisplayCheck. FadeIn chains the
 * icon fade into the name fade, and only the name fade lets the icon receive raycasts. OnClick
 * calls StoryCheck, which sets TempScritpName, IsBoss and BossIndex as side effects that OnClick
 * then reads.
 */
using Naninovel;
using Naninovel.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class StageButton : MonoBehaviour
{
    [SerializeField]
    private MapUI mapUI;


    /// <summary>
    /// Selects the progress rules in DisplayCheck and StoryCheck; Init overwrites it.
    /// </summary>
    [SerializeField]
    private int ID;

    /// <summary>
    /// Builds the regular scene name Stage_&lt;StageID&gt; when neither a story nor a boss applies;
    /// Init does not set it.
    /// </summary>
    [SerializeField]
    private int StageID;

    [SerializeField]
    private Button Btn;

    [SerializeField]
    private Text Title_txt;

    [SerializeField]
    private Image Stage_Field;
    [SerializeField]
    private Text Stage_txt;
    [SerializeField]
    private Image Stage_Icon;

    [SerializeField]
    private Image Complete_Img;
    [SerializeField]
    private Image New_Img;
    [SerializeField]
    private Image SelectPoint;

    [SerializeField]
    private float Original_y;

    private ITextManager textManager;

    /// <summary>
    /// Filled by StoryCheck only when a script is chosen; otherwise it keeps its earlier value.
    /// </summary>
    string TempScritpName;
    /// <summary>
    /// Reset to false at the start of every StoryCheck, so it reflects only the most recent check.
    /// </summary>
    bool IsBoss;//是否為王關
    int BossIndex;//王關

    public void Init(int Index,MapUI Map)
    {
        mapUI = Map;
        ID = Index;

        // The icon ignores raycasts until NameFadeIn, so pointer events cannot reach it while it
        // is invisible.
        Stage_Icon.raycastTarget = false;
        Stage_Icon.transform.localScale = new Vector3(1f, 1f, 1f);
        Stage_Icon.color = new Color(1f, 1f, 1f, 0f);
        Stage_Field.color = new Color(1f, 1f, 1f, 0f);
        Stage_txt.color = new Color(0f, 0f, 0f, 0f);

        Complete_Img.gameObject.SetActive(false);
        New_Img.gameObject.SetActive(false);
        SelectPoint.gameObject.SetActive(false);
        Original_y = transform.position.y + 2f;
        // May deactivate the whole GameObject, so a stage that is not yet reached is hidden as
        // soon as Init runs.
        DisplayCheck();
    }

    public void FadeIn()
    {
        IconFadeIn();
    }

    public void IconFadeIn()
    {
        

        // The name fade starts only after the 0.75 s icon fade completes, so the full sequence
        // takes about 1.5 s.
        Stage_Icon.DOColor(new Color(1f, 1f, 1f, 1f), 0.75f).OnComplete(()=> 
        {

            NameFadeIn();
        
        
        });

    }

    public void NameFadeIn()
    {
        Stage_Field.DOColor(new Color(1f, 1f, 1f, 1f), 0.75f);
        Stage_txt.DOColor(new Color(0f, 0f, 0f, 1f), 0.75f);

        // Turned on when the name fade starts, not when it ends, so the button can be hovered
        // while the name is still fading in.
        Stage_Icon.raycastTarget = true;

    }



    public void OnEnter()
    {
        Stage_Icon.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.25f);
        SelectPoint.gameObject.SetActive(true);
    }

    public void OnExit()
    {
        Stage_Icon.transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f);
        SelectPoint.gameObject.SetActive(false);
    }

    public async void OnClick()
    {
        

        // Resets the stored teleport point to 0 before leaving the map.
        PlayerPrefs.SetInt("TeleportPoint", 0);
        PageManager.instance.CloseNaninovelPage("MapUI");

        // StoryCheck must run before IsBoss is read, because it resets IsBoss and sets BossIndex.
        // Example: ID 2 with Progress 10 and BossProgress 0 returns false and sets IsBoss true and
        // BossIndex 1, so the else-if loads Level_1.
        if (StoryCheck())
        {
            AVGManager.instance.Play(TempScritpName, "TransitionUI");
        }
        else if (IsBoss)
        {
            StageManager.instance.ChangeStage("Level_" + BossIndex);
        }
        else
        {
            // Reached when no story and no boss apply, for example ID 0 at Progress 3.
            StageManager.instance.ChangeStage("Stage_" + StageID);
        }


        // BGM is stopped after the script or stage change has been requested.
        ZalveTor.AudioManager.instance.StopBGM();




    }

    /// <summary>
    /// 關卡可不可視
    /// </summary>
    public void DisplayCheck()
    {
        // Each case ties one ID to a progress range and sets the GameObject active or inactive.
        // IDs outside 0 to 7 match no case and leave the active state unchanged. Some ranges are
        // closed: ID 2 is visible only for Progress 7 to 10, and ID 6 only for 24 and 25.
        bool canDisplay = false;

        switch (ID)
        {
            case 0:
                canDisplay = PlayerManager.instance.m_Data.Progress >=1;
                print("聖爾瓦多城:"+ canDisplay);
                gameObject.SetActive(canDisplay);

                break;

            case 1:
                canDisplay = PlayerManager.instance.m_Data.Progress >=4;
                print("諸聖教堂:" + canDisplay);
                gameObject.SetActive(canDisplay);


                break;

            case 2:
                canDisplay = PlayerManager.instance.m_Data.Progress >= 7 && PlayerManager.instance.m_Data.Progress <11;
                print("魔鬼灣:" + canDisplay);

                gameObject.SetActive(canDisplay);

                break;

            case 3:
                print("劉家港:" + canDisplay);
                canDisplay = PlayerManager.instance.m_Data.Progress >=14;

                gameObject.SetActive(canDisplay);
                break;

            case 4:
                print("圖滿村:" + canDisplay);

                canDisplay = PlayerManager.instance.m_Data.Progress >= 16;

                gameObject.SetActive(canDisplay);
                break;

            case 5:
                print("風之草原:" + canDisplay);
                canDisplay = PlayerManager.instance.m_Data.Progress >=19;

                gameObject.SetActive(canDisplay);
                break;

            case 6:
                print("地下洞穴:" + canDisplay);

                canDisplay = PlayerManager.instance.m_Data.Progress >=24 && PlayerManager.instance.m_Data.Progress <26;

                gameObject.SetActive(canDisplay);
                break;

            case 7:
                print("海蝕洞:" + canDisplay);
                canDisplay = PlayerManager.instance.m_Data.Progress >= 26;

                gameObject.SetActive(canDisplay);
                break;

        }
    }

    /// <summary>
    /// 檢查有無劇情
    /// </summary>
    public bool StoryCheck()
    {
        // Stays false unless a case sets it. Boss branches explicitly clear it again after setting
        // it.
        bool result = false;

        IsBoss = false;

        // ID 4 has no case here, so it never yields a story or a boss and always falls through to
        // its regular stage.
        switch (ID)
        {
            case 0:
                if (PlayerManager.instance.m_Data.Progress == 1)
                {
                    result = true;
                    TempScritpName = "2";

                }


                break;

            case 1:

                // In this case each script name is the triggering Progress plus one: Progress 11
                // plays "12", and Progress 37 plays "38".
                if (PlayerManager.instance.m_Data.Progress == 4)
                {
                    result = true;

                    TempScritpName = "5";

                }
                else if (PlayerManager.instance.m_Data.Progress == 11)
                {
                    result = true;
                    TempScritpName = "12";

                }
                else if (PlayerManager.instance.m_Data.Progress == 17)
                {
                    result = true;
                    TempScritpName = "18";

                }
                else if (PlayerManager.instance.m_Data.Progress == 21)
                {
                    result = true;
                    TempScritpName = "22";

                }
                else if (PlayerManager.instance.m_Data.Progress == 28)
                {
                    result = true;
                    TempScritpName = "29";

                }
                else if (PlayerManager.instance.m_Data.Progress == 35)
                {
                    result = true;
                    TempScritpName = "36";

                }
                else if (PlayerManager.instance.m_Data.Progress == 37)
                {
                    result = true;
                    TempScritpName = "38";

                }
                else if(PlayerManager.instance.m_Data.Progress >38&& PlayerManager.instance.m_Data.BossProgress == 4)
                {
                    result = false;
                    IsBoss = true;
                    BossIndex = 5;
                }

                break;

            case 2:

                // Progress 7 to 9 plays script "10"; at Progress 10 the outcome depends on
                // BossProgress.
                if(PlayerManager.instance.m_Data.Progress >=7 && PlayerManager.instance.m_Data.Progress < 11)
                {
                    result = true;
                    TempScritpName = "10";


                    // At Progress 10, BossProgress 1 plays "11"; any other value clears result and
                    // sends the player to Level_1.
                    if(PlayerManager.instance.m_Data.Progress == 10)
                    {
                        if (PlayerManager.instance.m_Data.BossProgress == 1)
                        {
                            TempScritpName = "11";
                            
                        }
                        else
                        {
                            result = false;
                            IsBoss = true;
                            BossIndex = 1;
                        }
                    }
                }


                break;

            case 3:
                // Each Progress here maps to the next number as the script name: 14 plays "15",
                // and 29 plays "30".
                if (PlayerManager.instance.m_Data.Progress == 14)
                {
                    result = true;
                    TempScritpName = "15";
                }
                else if (PlayerManager.instance.m_Data.Progress == 18)
                {
                    result = true;
                    TempScritpName = "19";


                }
                else if (PlayerManager.instance.m_Data.Progress == 23)
                {
                    result = true;
                    TempScritpName = "24";

                }
                else if (PlayerManager.instance.m_Data.Progress == 29)
                {
                    result = true;
                    TempScritpName = "30";

                }


                break;

            case 5:

                // Progress 19 plays "20". At 20, BossProgress 2 plays "21"; any other value loads
                // Level_2.
                if (PlayerManager.instance.m_Data.Progress == 19 || PlayerManager.instance.m_Data.Progress == 20)
                {
                    result = true;
                    TempScritpName = "20";

                    if (PlayerManager.instance.m_Data.Progress == 20)
                    {
                        if (PlayerManager.instance.m_Data.BossProgress == 2)
                        {
                            TempScritpName = "21";

                        }
                        else
                        {
                            result = false;
                            IsBoss = true;
                            BossIndex = 2;
                        }
                    }
                }
                else if (PlayerManager.instance.m_Data.Progress == 34)
                {
                    result = true;
                    TempScritpName = "35";

                }



                break;

            case 6:

                // Progress 24 plays "25". At 25, BossProgress 3 plays "26"; otherwise Level_3.
                if (PlayerManager.instance.m_Data.Progress == 24|| PlayerManager.instance.m_Data.Progress == 25)
                {
                    result = true;
                    TempScritpName = "25";
                    if (PlayerManager.instance.m_Data.Progress == 25)
                    {
                        if (PlayerManager.instance.m_Data.BossProgress == 3)
                        {
                            TempScritpName = "26";

                        }
                        else
                        {
                            result = false;
                            IsBoss = true;
                            BossIndex = 3;
                        }
                    }
                }




                break;

            case 7:

                // Progress 26 plays "27". At 27, BossProgress 4 plays "28"; otherwise Level_4.
                if (PlayerManager.instance.m_Data.Progress == 26 || PlayerManager.instance.m_Data.Progress == 27)
                {
                    result = true;
                    TempScritpName = "27";
                    if (PlayerManager.instance.m_Data.Progress == 27)
                    {
                        if (PlayerManager.instance.m_Data.BossProgress == 4)
                        {
                            TempScritpName = "28";

                        }
                        else
                        {
                            result = false;
                            IsBoss = true;
                            BossIndex = 4;
                        }
                    }
                }




                break;
        }

        return result;

    }

    /// <summary>
    /// Sets interactability and visibility directly without consulting progress; UnLock reverses
    /// both. A later DisplayCheck can override either one.
    /// </summary>
    public void Lock()
    {
        Btn.interactable = false;
        gameObject.SetActive(false);
    }

    public void UnLock()
    {
        Btn.interactable = true;
        gameObject.SetActive(true);
    }

}
