/*
 * A projectile that flies along its local up axis and deactivates when its lifetime ends. Init
 * must run on each use to reset its life, set its angle and play its optional sound.
 */
using UnityEngine;

public class LightningBullet : MonoBehaviour
{
    [SerializeField]
    private float Speed;
    private float m_Speed;
    [SerializeField]
    private float Life;
    private float m_Life = 5;

    [SerializeField]
    private AudioClip audioClip;

    [SerializeField]
    private GameObject AttackArea;

    public void Init(float angle)
    {
        m_Life = Life;
        m_Speed = Speed;
        gameObject.SetActive(true);
        AttackArea.SetActive(true);
        // The z rotation sets transform.up: angle 180 points straight down, and 165 points down
        // and slightly to the left.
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
        {
            gameObject.SetActive(false);
        }
    }
}
