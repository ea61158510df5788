using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
//Data of a specific CG preview
public class CGPreview : MonoBehaviour
{
    //The page this CG is going to be on
    [SerializeField] CGMenuPage m_Page;
    //The cg preview button
    [SerializeField] Button m_Btn;
    //The data of this CG
    [SerializeField] CGProgressLimitData m_Data;
    //The preview image
    [SerializeField] Image m_Img;

    //Set the preview
    public void SetData(CGMenuPage page, CGProgressLimitData Data)
    {
        //save the data
        m_Data = Data;
        // The page is stored first because the locked branch below reads its lock sprite.
        m_Page = page;

        //Get player progress
        var Prog = PlayerManager.instance.m_Data.Progress;

        //Check if the player has achieved the OG CG
        bool HasOG = PlayerPrefs.GetInt("Story_" + m_Data.Limit.ToString()) == 1;

        //Check if has OG
        if (HasOG)
        {
            //Set preview image
            m_Img.sprite = Data.Images[0];
            //Show
            m_Btn.interactable = true;
        }
        else {
            //Set preview image
            m_Img.sprite = m_Page.LockPreview;
            //Hide
            m_Btn.interactable = false;
        }
        //Show page
        gameObject.SetActive(true);
        
    }

    //Calls the page to show this CGs unlocked variation
    public void OnClick()
    {
        // This is only reachable when the story key was 1, and the view opens on the same first
        // image used as the thumbnail.
        m_Page.ShowCGView(m_Data.Images);
    }

    //Hides this preview
    public void Hide() 
    {
        gameObject.SetActive(false);
    }
}
