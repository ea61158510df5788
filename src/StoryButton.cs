/*
 * Drives one chapter button in a story list. SetData stores the index, labels the button with it,
 * and unlocks it only when the saved progress for that chapter equals 1. Clicking stops the
 * background music and plays the story named by the index, passing "CGLibraryUI".
 */
using Naninovel.UI;
using UnityEngine;
using UnityEngine.UI;

public class StoryButton : MonoBehaviour
{
    [SerializeField] private Image Lock_Img;
    [SerializeField] private Button m_Btn;
    [SerializeField] private Text Title_txt;

    [SerializeField] private int m_Index;
    public void SetData(int Index)
    {
        m_Index = Index;
        Title_txt.text = m_Index.ToString();
        var progress = PlayerManager.instance.m_Data.Progress;
        var key = "Story_"+m_Index.ToString();
        // The saved PlayerPrefs value replaces the value read from player data. A missing key
        // reads as 0, which keeps the button locked. For example, index 3 reads "Story_3".
        progress = PlayerPrefs.GetInt(key);
        print(key + ":" + progress.ToString()+"_m_Index:"+m_Index.ToString());
        if (progress == 1)
        {
            m_Btn.interactable = true;
            Lock_Img.gameObject.SetActive(false);
        }
        else
        {
            Lock_Img.gameObject.SetActive(true);
            m_Btn.interactable = false;
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    public void OnClick()
    {
        ZalveTor.AudioManager.instance.StopBGM();
        AVGManager.instance.Play(m_Index.ToString(),"CGLibraryUI");
    }
}
