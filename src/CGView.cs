using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CGView : MonoBehaviour
{
    //The locked/original CG
    public int Index = 0;
    //List of images of this CG
    public List<Sprite> CG_List = new List<Sprite>();
    //Display
    [SerializeField] Image View;
    //Skip button
    [SerializeField] Button Skip_Btn;


    //Show
    public void Show(List<Sprite> sprites)
    {
        //Set images
        CG_List = sprites;
        //Reset Index
        Index = 0;
        // An empty list throws here. The sprite is set while still transparent, so the fade
        // reveals it.
        View.sprite = CG_List[Index];
        //Hide view
        View.color = new Color(1, 1, 1, 0);
        //Show Skip Btn
        Skip_Btn.interactable = true;
        //Show
        gameObject.SetActive(true);
        FadeIn();
    }

    //Fade in the view
    public void FadeIn() {
        // Show zeroed the alpha, so every opening fades from invisible over half a second.
        View.DOColor(new Color(1, 1, 1, 1), 0.5f);
    }

    //make the next cg show
    public void NextCG() {
        //Next
        Index++;
        //check if there's still a cg
        if (Index < CG_List.Count)
        {
            // Variations swap with no fade.
            View.sprite = CG_List[Index];
        }
        else
        {
            //Close
            Skip();
        }
    }

    //Calls fade out
    public void Skip()
    {
        //Hide skip button
        Skip_Btn.interactable = false;
        // The button is disabled first, so it can't be pressed again during the fade.
        FadeOut();
    }

    //Fade out the view
    public void FadeOut() {
        //Fade out the CG
        View.DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(()=>
        {
            //close the view
            Close();
        });
    }

    //Close the view
    public void Close()
    {
        //Hide
        gameObject.SetActive(false);
    }
}
