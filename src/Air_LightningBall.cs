/*
 * Pooled projectile: Init resets its lifetime, activates it with its hit area, turns it to the
 * given z angle and plays its clip. FixedUpdate then moves it along its local up axis until the
 * lifetime runs out and it deactivates itself.
 */
using UnityEngine;

public class Air_LightningBall : MonoBehaviour
{
    [SerializeField] float Speed;
    float m_Speed;
    [SerializeField] float Life;
    float m_Life = 5f;
    [SerializeField] AudioClip audioClip;
    [SerializeField] GameObject AttackArea;
    public void Init(float angle)
    {
        m_Life = Life;
        m_Speed = Speed;

        gameObject.SetActive(true);
        AttackArea.SetActive(true);

        transform.rotation = Quaternion.Euler(0, 0, angle);
        if (audioClip)
        {
            ZalveTor.AudioManager.instance.PlaySE(audioClip.name);

        }
    }

    private void FixedUpdate()
    {
        transform.position += transform.up * Speed * Time.deltaTime;
        m_Life -= Time.deltaTime;
        if (m_Life <= 0)
            gameObject.SetActive(false);
    }
}
