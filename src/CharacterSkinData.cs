/*
 * Displays a character by picking body and face sprites from two lists and then activating the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class CharacterSkinData : MonoBehaviour
{
    //Body list
    public List<Sprite> Body_List;
    //Face list
    public List<Sprite> Face_List;
    //Display

    [SerializeField] Image Body;
    [SerializeField] Image Face;

    public void Show(int BodyIndex, int FaceIndex)
    {
        // Each index must be within its list's range, or the list indexer throws.
        Body.sprite = Body_List[BodyIndex];
        Face.sprite = Face_List[FaceIndex];

        gameObject.SetActive(true);
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
}
