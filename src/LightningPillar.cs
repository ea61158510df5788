/*
 * A pillar that waits through a one-second start-up, then slides sideways in direction Dir until
 * its lifetime runs out and it deactivates. Init resets its local position, timers and start-up
 * delay on each use. It also keeps the attack area off until the delay ends.
 */
using UnityEngine;

public class LightningPillar : MonoBehaviour
{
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

    [SerializeField]
    private AudioClip audioClip;

    [SerializeField]
    private GameObject AttackArea;

    public void Awake()
    {
        m_Speed = Speed;
        m_Life = Life;
        // The serialized SpwanTime is overwritten here and in Init, so the delay is always 1 s.
        SpwanTime = 1;
        transform.localPosition = Vector3.zero;
    }

    public void Init(int Dir)
    {
        m_Dir = Dir;

        m_Speed = Speed;
        m_Life = Life;
        SpwanTime = 1;
        transform.localPosition = Vector3.zero;

        if (audioClip)
        {
            ZalveTor.AudioManager.instance.PlaySE(audioClip.name);
        }
        gameObject.SetActive(true);
        AttackArea.SetActive(false);
    }

    private void FixedUpdate()
    {
        SpwanTime -= Time.deltaTime;
        if (SpwanTime <= 0)
        {
            AttackArea.SetActive(true);
            transform.position += new Vector3(m_Dir * m_Speed * Time.deltaTime, 0, 0);
            m_Life -= Time.deltaTime;
            if (m_Life <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
