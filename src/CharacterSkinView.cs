/*
 * Shows a body and face sprite pair inside one group and lets the mouse wheel zoom that group.
 * Show sets the sprites, snaps the scale to 0.5 and activates the view. Update then reads the
 * wheel every frame, moves Size by 0.1 per frame of scrolling, and SetSize tweens the group toward
 * the new Size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class CharacterSkinView : MonoBehaviour
{
    [SerializeField] private Transform Group;
    [SerializeField] private Image Body_Img;
    [SerializeField] private Image Face_Img;

    public float MinSize=0.2f, Size=0.5f,MaxSize=2; // 0.5
    public PlayerInputController inputControl;

    public void Show(Sprite Body,Sprite Face) 
    {
        Body_Img.sprite = Body;
        Face_Img.sprite = Face;
        Size = 0.5f;
        Group.localScale = new Vector3(Size,Size,Size);
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    public void Update()
    {
        Vector2 scrollDelta = Mouse.current.scroll.ReadValue();
        if (scrollDelta.y > 0)
        {
            // The limit is checked before stepping, so Size stops at the first value not below
            // MaxSize. From 0.5, about fifteen upward steps reach 2.
            if (Size < MaxSize)
            {
                Size += 0.1f;
                SetSize();
            }
        }
        else if (scrollDelta.y < 0)
        {
            if (Size > MinSize)
            {
                Size-=0.1f;
                SetSize();
            }
        }
    }
    public void SetSize() 
    {
        // Killing the running tween first keeps fast scrolling from stacking competing scale
        // tweens. Each new 0.25 second tween starts from the current scale.
        Group.DOKill();
        Group.DOScale(new Vector3(Size, Size, Size), 0.25f);
    }


    public void Close() 
    {
        gameObject.SetActive(false);
    }
}
