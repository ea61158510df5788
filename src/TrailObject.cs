/*
 * Afterimage for the trail. Init copies the target sprite's look and the trail's last spawn
 * position, then shows the copy. A progress value tweens from 0 to 1 over trailDuration, fading
 * the alpha to zero, and then the copy is hidden again.
 */
using UnityEngine;
using DG.Tweening;

public class TrailObject : MonoBehaviour
{
    [SerializeField] TrailRenderer m_TrailRenderer;

    [SerializeField] SpriteRenderer m_Render;

    public void Init(TrailRenderer trailRenderer)
    {
        m_TrailRenderer = trailRenderer;
        m_Render.sprite = trailRenderer.Target.sprite;
        m_Render.color = trailRenderer.trailColor;
        m_Render.transform.localScale = trailRenderer.Target.transform.localScale;
        transform.position = trailRenderer.tempPos;
        gameObject.SetActive(true);

        float Value = 0;
        // The tween drives the local Value through its getter and setter closures, and each update
        // hands the value to FadeOut.
        DOTween.To(() => { return Value; },x=> { Value=x; } , 1f, trailRenderer.trailDuration).OnUpdate(()=>{ FadeOut(Value); }).OnComplete(()=> { TrailOver(); });
    }
    public void FadeOut(float progress)
    {
        // Keeps the trail color's RGB and lerps alpha toward 0; progress 0.5 on an opaque color
        // gives alpha 0.5.
        m_Render.color = Color.Lerp(m_TrailRenderer.trailColor,new Color(m_TrailRenderer.trailColor.r, m_TrailRenderer.trailColor.g, m_TrailRenderer.trailColor.b,0), progress);
    }

    public void TrailOver()
    {
        gameObject.SetActive(false);
    }
}
