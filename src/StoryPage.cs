/*
 * Shows a chapter's story entries in a fixed set of StoryButton slots and pages once when the
 * chapter has more entries than slots. Show stores the StoryData and builds a vertical title from
 * a localized record by putting each character on its own line. It then hides every slot, fills
 * them from the start of StoryList, and shows Next only when entries overflow. Next fills the
 * slots from entry eight onward and swaps the arrow buttons; Pev refills them from the start.
 */
using System.Collections.Generic;
using Naninovel;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Chapter is one-based: Chapter 1 reads the record CGLibraryUI.Story.Title_0.
/// </summary>
[System.Serializable]
public class StoryData
{
    //章節
    public int Chapter;
    //劇情ID
    public List<int> StoryList = new List<int>();



}

public class StoryPage :CGLibraryPage
{
    [SerializeField]
    private Text Title_txt;
    [SerializeField]
    private StoryData m_Data;
    [SerializeField]
    private List<StoryButton> storyButtons;





    int CurIndex;

    [SerializeField]
    private Button Next_Btn;
    [SerializeField]
    private Button Pev_Btn;

    private ITextManager textManager;

    public void Show(StoryData Data)
    {
       

        print(" m_Data.Chapter:"+m_Data.Chapter);   
        m_Data = Data;

        textManager = Engine.GetService<ITextManager>();

        string pathPrefix = "CustomUI";
        string path = "CGLibraryUI.Story.Title_" + (m_Data.Chapter - 1);


        string str =textManager.GetRecordValue(path,pathPrefix);

        string result = "";

        // A title of three characters becomes three lines, each ending in a newline.
        for (int i = 0; i < str.Length; i++)
        {
            result += str[i] + "\n";
        }

        Title_txt.text = result;
        gameObject.SetActive(true);
        CurIndex = 0;

        for (int i = 0; i < storyButtons.Count; i++)
        {
            storyButtons[i].Hide();
        }

        for (int i = 0; i < m_Data.StoryList.Count; i++)
        {
            // Entries beyond the slot count are skipped here and can only be reached through Next.
            if (i < storyButtons.Count)
            {
                
                    storyButtons[i].SetData(m_Data.StoryList[i]);




            }
        }


        if (m_Data.StoryList.Count > storyButtons.Count)
        {
            Next_Btn.gameObject.SetActive(true);
            Pev_Btn.gameObject.SetActive(false);
        }
        else
        {
            Next_Btn.gameObject.SetActive(false);
            Pev_Btn.gameObject.SetActive(false);
        }

    }

    public void Pev()
    {
        Next_Btn.gameObject.SetActive(true);
        Pev_Btn.gameObject.SetActive(false);

        CurIndex -= 1;

        for (int i = 0; i < storyButtons.Count; i++)
        {
            storyButtons[i].Hide();
        }

        // Refills from entry 0, so the first page looks the same as it does after Show.
        for (int i = 0; i < m_Data.StoryList.Count; i++)
        {
            if (i < storyButtons.Count)
            {
                
                    storyButtons[i].SetData(m_Data.StoryList[i]);




            }
        }
    }

    public void Next()
    {
        Next_Btn.gameObject.SetActive(false);
        Pev_Btn.gameObject.SetActive(true);

        CurIndex += 1;

        for (int i = 0; i < storyButtons.Count; i++)
        {
            storyButtons[i].Hide();
        }

        for (int i = 0; i < m_Data.StoryList.Count; i++)
        {
            if (i < storyButtons.Count)
            {
                // The second page offsets by a fixed 8. With 11 entries, slots 0 to 2 get entries
                // 8 to 10, and the remaining slots stay hidden.
                int next_index = i + 8;

                if (next_index < m_Data.StoryList.Count)
                {

                    storyButtons[i].SetData(m_Data.StoryList[next_index]);
                }

                


            }
        }
    }

}
