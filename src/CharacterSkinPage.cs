/*
 * Lets the player browse one character's faces, outfits and backgrounds on a library page. Init
 * reads the selected character index from CGLibraryUI.instance, hides every entry in
 * Character_List, resets the three indices to 0, fetches the text manager and then calls
 * ShowCharacter. Init has to run before any other handler, because they all use textManager. The
 * Next/Pev pairs each step one index with wrap-around, redraw the character or background and
 * refresh only their own label. ShowSkinView hands the current body and face entries to SkinView,
 * and Back reopens the character info page.
 */
using System.Collections.Generic;
using Naninovel;
using Naninovel.UI;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSkinPage : CGLibraryPage
{

    /// <summary>
    /// Indexed by Ch_Index; each entry's Face_List and Body_List counts are the upper bounds for
    /// Face_Index and Body_Index.
    /// </summary>
    public List<CharacterSkinData> Character_List;
    [SerializeField]
    private List<Sprite> BackGround_List = new List<Sprite>();
    [SerializeField]
    private CharacterSkinView SkinView;

    [SerializeField]
    private int Back_Index = 0;

    [SerializeField]
    private Image Background;

    [SerializeField]
    private int Ch_Index = 0;

    [SerializeField]
    private int Face_Index = 0;

    [SerializeField]
    private int Body_Index = 0;


    [SerializeField]
    private Text FaceIndex_txt;
    [SerializeField]
    private Text BodyIndex_txt;
    [SerializeField]
    private Text BackgroundIndex_txt;


    private ITextManager textManager;

    public override void Init()
    {
        // Unlike the other three indices, this one is not reset here; it comes from the shared
        // library UI and must be a valid index into Character_List.
        Ch_Index = CGLibraryUI.instance.Ch_Index;

        // Hiding every character first leaves only the selected one visible once ShowCharacter
        // runs.
        for (int i = 0; i < Character_List.Count; i++)
        {
            Character_List[i].Hide();
        }

        Face_Index = 0;
        Body_Index = 0;
        Back_Index = 0;


        textManager = Engine.GetService<ITextManager>();
        ShowCharacter();
    }

    public void ShowCharacter()
    {
        Character_List[Ch_Index].Show(Body_Index, Face_Index);

        Background.sprite = BackGround_List[Back_Index];

        // Labels count from one: Face_Index 0 shows the localized prefix followed by " 1".
        FaceIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Skin", "CustomUI") + " " + (Face_Index + 1).ToString();
        BodyIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Cloth", "CustomUI") + " " + (Body_Index + 1).ToString();
        BackgroundIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Background", "CustomUI") + " " + (Back_Index + 1).ToString();
    }



    public override void Back()
    {
        base.Back();




        // Runs after base.Back and reopens the character info page through the shared page
        // dictionary.
        CGLibraryUI.instance.Page_Dic["CharacterInfo"].Show();


    }

    public void NextFace()
    {
        Face_Index += 1;

        // Wraps forward: with 3 faces, index 2 steps to 3, fails the bound and resets to 0.
        if (Face_Index >= Character_List[Ch_Index].Face_List.Count)
        {
            Face_Index = 0;
        }
        Character_List[Ch_Index].Show(Body_Index, Face_Index);

        FaceIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Skin", "CustomUI") + " " + (Face_Index + 1).ToString();
    }

    public void PevFace()
    {
        Face_Index -= 1;

        if (Face_Index < 0)
        {
            // Wraps backward: with 3 faces, index 0 steps to -1 and becomes 2.
            Face_Index = Character_List[Ch_Index].Face_List.Count - 1;
        }


        Character_List[Ch_Index].Show(Body_Index, Face_Index);


        FaceIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Skin", "CustomUI") + " " + (Face_Index + 1).ToString();
    }

    public void NextSkin()
    {
        Body_Index += 1;

        // Same wrap as faces, bounded by Body_List; the face index is kept, so the new outfit
        // shows the current face.
        if (Body_Index >= Character_List[Ch_Index].Body_List.Count)
        {
            Body_Index = 0;
        }
        Character_List[Ch_Index].Show(Body_Index, Face_Index);

        BodyIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Cloth", "CustomUI") + " " + (Body_Index + 1).ToString();
    }

    public void PevSkin()
    {
        Body_Index -= 1;

        if (Body_Index < 0)
        {
            Body_Index = Character_List[Ch_Index].Body_List.Count - 1;
        }

        Character_List[Ch_Index].Show(Body_Index, Face_Index);

        BodyIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Cloth", "CustomUI") + " " + (Body_Index + 1).ToString();
    }

    public void NextBackground()
    {
        Back_Index += 1;

        // Background wrap uses the page's own BackGround_List count, not the character's data.
        if (Back_Index >= BackGround_List.Count)
        {
            Back_Index = 0;
        }
        Background.sprite = BackGround_List[Back_Index];

        BackgroundIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Background", "CustomUI") + " " + (Back_Index + 1).ToString();
    }

    public void PevBackground()
    {
        Back_Index -= 1;

        if (Back_Index < 0)
        {
            Back_Index = BackGround_List.Count - 1;
        }

        Background.sprite = BackGround_List[Back_Index];

        BackgroundIndex_txt.text = textManager.GetRecordValue("CGLibraryUI.Background", "CustomUI") + " " + (Back_Index + 1).ToString();
    }

    public void ShowSkinView()
    {

        // Uses the indices as they stand, so it shows whatever combination the player last
        // selected.
        SkinView.Show(Character_List[Ch_Index].Body_List[Body_Index], Character_List[Ch_Index].Face_List[Face_Index]);


    }
}
