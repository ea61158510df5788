/*
 * Animates a stage title as a chain of tweens, each step started from the previous one's
 * OnComplete. The mask widens and darkens to half opacity, and the top and bottom images fade in
 * and slide to their target heights. The title then fades in and holds, after which everything
 * fades out and the object deactivates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class StageTitle : MonoBehaviour
{
    [SerializeField]
    Transform topPos;
    [SerializeField]
    Transform belowPos;
    [SerializeField]
    Image mask_Img;
    [SerializeField]
    Image top_Img;
    [SerializeField]
    Image below_Img;
    [SerializeField]
    Text title_txt;

    void Start()
    {
        // Everything starts transparent and the mask has zero width, so the first tweens reveal
        // them from nothing.
        mask_Img.transform.localScale = new Vector3(0, 1, 1);
        mask_Img.color = new Color(0, 0, 0, 0);
        top_Img.color = new Color(1, 1, 1, 0);
        below_Img.color = new Color(1, 1, 1, 0);
        title_txt.color = new Color(1, 1, 1, 0);
        FadeIn();
    }

    public void FadeIn()
    {
        mask_Img.transform.DOScaleX(1, 0.35f);
        mask_Img.DOColor(new Color(0, 0, 0, 0.5f), 0.5f).OnComplete(() => ShowTopBelow());
    }

    public void ShowTopBelow()
    {
        top_Img.DOColor(new Color(1, 1, 1, 1), 0.25f);
        top_Img.transform.DOMoveY(topPos.position.y, 0.35f);
        below_Img.DOColor(new Color(1, 1, 1, 1), 0.25f);
        below_Img.transform.DOMoveY(belowPos.position.y, 0.35f).OnComplete(() => ShowTitle());
    }

    public void ShowTitle()
    {
        title_txt.DOColor(new Color(1, 1, 1, 1), 1.25f);
        float Value=0;
        // This tween only changes a local value, so it acts as a 2.25 second wait before FadeOut.
        DOTween.To(() => Value, x => Value = x, 1, 2.25f).OnComplete(() => FadeOut());
    }

    public void FadeOut()
    {
        top_Img.DOColor(new Color(1, 1, 1, 0), 1.25f);
        below_Img.DOColor(new Color(1, 1, 1, 0), 1.25f);
        title_txt.DOColor(new Color(1, 1, 1, 0), 1.25f);
        mask_Img.DOColor(new Color(0, 0, 0, 0), 1.25f).OnComplete(()=> this.gameObject.SetActive(false));
    }
}
