/*
 * Sets the visual states of a menu button with DOTween. Normal fades both arrows and the label to
 * transparent, Pressed fades them to opaque, and OnClick nudges the arrows inward and fades the
 * label in. Every state first snaps the arrows back to their anchor transforms, so repeated calls
 * never stack offsets.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuButton : MonoBehaviour
{
    [SerializeField]
    private Image R_Arrow;

    [SerializeField]
    private Image L_Arrow;

    [SerializeField]
    private Transform R_OriginalPos;

    [SerializeField]
    private Transform L_OriginalPos;
    [SerializeField]
    private Text text_S;

    public void Start()
    {
    }

    public void Normal()
    {
        R_Arrow.DOColor(new Color(1f, 1f, 1f, 0f), 0.25f);
        L_Arrow.DOColor(new Color(1f, 1f, 1f, 0f), 0.25f);
        R_Arrow.transform.position = R_OriginalPos.position;
        L_Arrow.transform.position = L_OriginalPos.position;

        text_S.DOColor(new Color(0f, 0f, 0f, 0f), 0.25f);
    }

    public void Pressed()
    {
        R_Arrow.DOColor(new Color(1f, 1f, 1f, 1f), 0.25f);
        L_Arrow.DOColor(new Color(1f, 1f, 1f, 1f), 0.25f);
        R_Arrow.transform.position = R_OriginalPos.position;
        L_Arrow.transform.position = L_OriginalPos.position;

        text_S.DOColor(new Color(0f, 0f, 0f, 1f), 0.25f);
    }

    public void SelectAnim()
    {
    }

    public void OnClick()
    {
        R_Arrow.transform.position = R_OriginalPos.position;
        L_Arrow.transform.position = L_OriginalPos.position;
        // The right arrow moves left and the left arrow moves right, each by 0.25 world units over
        // 0.2 seconds, with an ease that overshoots.
        R_Arrow.transform.DOMoveX(R_OriginalPos.position.x - 0.25f, 0.2f).SetEase(Ease.InOutBack);
        L_Arrow.transform.DOMoveX(L_OriginalPos.position.x + 0.25f,0.2f).SetEase(Ease.InOutBack);

        text_S.DOColor(new Color(0f, 0f, 0f, 1f), 0.25f);


    }

}
