/*
 * Moves a wave sideways after a start-up delay and deactivates it when its lifetime runs out. Init
 * must run before each use: it resets the timers, mirrors the scale by Dir, and keeps the attack
 * area off until the delay ends.
 */
using UnityEngine;

public class LightWave : MonoBehaviour
{
    [SerializeField]
    private Nyarlathotep nyarlathotep;
    [SerializeField]
    private float Speed;
    private float m_Speed;
    [SerializeField]
    private float Life;
    private float m_Life;
    [SerializeField]
    private int m_Dir;
    [SerializeField]
    private float SpwanTime;
    private float m_SpwanTime;

    [SerializeField]
    private GameObject AttackArea;

    public void Init(int Dir)
    {
        m_Dir = Dir;
        // The x scale is the negative of Dir, so Dir 1 gives -1.
        transform.localScale = new Vector3(-m_Dir, 1, 1);

        m_Life = Life;
        m_Speed = Speed;
        m_SpwanTime = SpwanTime;
        gameObject.SetActive(true);
        AttackArea.SetActive(false);
    }

    private void FixedUpdate()
    {
        m_SpwanTime -= Time.deltaTime;
        if (m_SpwanTime <= 0)
        {
            AttackArea.SetActive(true);
            // Movement starts only after the delay. With Dir -1 the wave moves left by Speed units
            // per second.
            transform.position += new Vector3(m_Dir * m_Speed * Time.deltaTime, 0, 0);
            m_Life -= Time.deltaTime;
            if (m_Life <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
