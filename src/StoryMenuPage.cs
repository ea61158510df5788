/*
 * Chapter menu page. SelectChapter records the chosen index and opens storyPage with the matching
 * StoryData, while Back hides this page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class StoryMenuPage : CGLibraryPage
{
    public int CurIndex;
    [SerializeField] private StoryPage storyPage;
    [SerializeField] private List<StoryData> storyDatas;
    public void SelectChapter(int Index) 
    {
        // Index must be inside storyDatas, or the list indexer throws.
        CurIndex = Index;
        storyPage.Show(storyDatas[Index]);
    }

    public void Back() 
    {
        Hide();
    }
    public void Show() 
    {
        gameObject.SetActive(true);
    }
    public void Hide() 
    {
        gameObject.SetActive(false);
    }
  
}
