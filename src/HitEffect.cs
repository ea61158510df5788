using UnityEngine;

/// <summary>
/// Pooled hit spark; Attack places it, Show turns it on, and it hides itself after Life seconds.
/// </summary>
public class HitEffect : MonoBehaviour
{
    [SerializeField] private float Life = 0.3f;
    private float m_Life;

    public void Show()
    {
        m_Life = Life;
        gameObject.SetActive(true);
    }

    private void FixedUpdate()
    {
        m_Life -= Time.deltaTime;
        if (m_Life <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
