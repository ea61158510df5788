/*
 * Plays an intro video that matches the saved locale and then switches to the Menu scene. If no
 * locale is saved, it hides itself and calls Show on First_Language instead. Init picks the clip,
 * hooks EndReached to the player's end event and fades the mask out. ChangeToMenu is where both
 * the video's end and FadeOut lead.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalveTor;
using UnityEngine.Video;
using UnityEngine.UI;
using Naninovel.UI;

public class PVStage : MonoBehaviour
{
    [SerializeField] FirstLanguage First_Language;
    [SerializeField] GameObject EventSystem;
    [SerializeField]
    VideoClip[] PV_Arr;
    [SerializeField]
    VideoPlayer m_Player;
    [SerializeField]
    Image Mask;

    void Start()
    {
        Init();
        
    }

    public void Init()
    {
        if (PlayerPrefs.HasKey("locale"))
        {
            this.gameObject.SetActive(true);
            string locale = PlayerPrefs.GetString("locale");
            print("locale:" + locale);
            // A locale other than these four leaves the clip already set on the player unchanged.
            switch (locale)
            {
                case "en":
                    m_Player.clip = PV_Arr[0];
                    break;
                case "zh-CN":
                    m_Player.clip = PV_Arr[1];
                    break;
                case "zh-TW":
                    m_Player.clip = PV_Arr[2];
                    break;
                case "ja":
                    m_Player.clip = PV_Arr[3];
                    break;
            }
            m_Player.loopPointReached += EndReached;
            FadeIn();
        }
        else
        {
            this.gameObject.SetActive(false);
            First_Language.Show();
        }
    }



    public void EndReached(VideoPlayer vp)
    {
        print("播放完畢");
        ChangeToMenu();
    }

    public void FadeIn()
    {
        Mask.DOColor(new Color(0, 0, 0, 0), 0.15f);
    }

    public void FadeOut()
    {
        Mask.DOColor(new Color(0, 0, 0, 1), 1.5f).OnComplete(() => ChangeToMenu());
    }

    public void ChangeToMenu()
    {
        EventSystem.SetActive(false);
        Mask.DOKill();
        ManagerGroup.instance.StoryMode();
        // LoadScene completes on the next frame, so Init runs while the current scene is still
        // loaded.
        SceneManager.LoadScene("Menu");
        ManagerGroup.instance.Init();
    }

    
}
