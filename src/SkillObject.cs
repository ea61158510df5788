/*
 * A magic circle grows in, fires its bullet two seconds later and moves it along the object's up
 * axis. After five seconds it hides the bullet, shrinks the circle and deactivates. SkillGroup
 * calls Init again to reuse the object.
 */
using UnityEngine;
using DG.Tweening;

public class SkillObject : MonoBehaviour
{
    [SerializeField] private SpriteRenderer m_MagicCircle;    
    [SerializeField] private SpriteRenderer m_Bullet;
    [SerializeField] private float Speed;
    [SerializeField] private float Life;

    public void Start()
    {
        m_MagicCircle.transform.localScale = new Vector3(0,0,1);
        Init();
    }

    public void Init()
    {
        gameObject.SetActive(true);
        // The scale starts at zero so the circle grows in over 0.35 seconds on every Init.
        m_MagicCircle.transform.localScale = new Vector3(0, 0, 1);
        m_MagicCircle.transform.DOScale(new Vector3(1, 1, 1),0.35f);
        Life = 5;
        // The bullet starts one unit below the circle and stays hidden until the 2-second timer
        // calls Shoot.
        m_Bullet.transform.position = m_MagicCircle.transform.position - new Vector3(0, 1, 0);
        
        m_Bullet.gameObject.SetActive(false);
        float Value = 0;
        DOTween.To(() => Value, x => Value = x, 1, 2f)
            .OnComplete(() => Shoot());        
    }

    public void Shoot()
    {
        m_Bullet.gameObject.SetActive(true);
        ZalveTor.AudioManager.instance.PlaySE("6.ghost fire");
    }

    private void FixedUpdate()
    {
        Life -= Time.deltaTime;
        if (Life <= 0)
        {
            m_Bullet.gameObject.SetActive(false);
            Over();
        }
        // The bullet only moves while it is active, that is, after Shoot and before its life runs
        // out.
        if (m_Bullet.gameObject.activeSelf == false) return;
        m_Bullet.transform.position += transform.up * Speed * Time.deltaTime;
    }

    public void Over()
    {
        // The circle shrinks over 0.35 seconds, and the object deactivates after 1 second.
        m_MagicCircle.transform.DOScale(new Vector3(0, 0, 0), 0.35f);
        float Value = 0;
        DOTween.To(() => Value, x => Value = x, 1, 1)
            .OnComplete(() => gameObject.SetActive(false));
    }
}
