/*
 * Ground lightning that, after Init, waits through a one-second wind-up with its hit area off. It
 * then turns the hit area on and slides horizontally in the given direction until its lifetime
 * runs out and it deactivates.
 */
using UnityEngine;
using DG.Tweening;
public class Floor_Lightning : MonoBehaviour
{
    [SerializeField] float Speed;
    float m_Speed;
    [SerializeField] float Life;
    float m_Life;
    [SerializeField]int m_Dir;
    [SerializeField] float SpwanTime;
    [SerializeField] GameObject AttackArea;

    public void Init(int Dir)
    {
        m_Dir = Dir;
        m_Speed = Speed;
        m_Life = Life;
        SpwanTime = 1f;
        gameObject.SetActive(true);
        AttackArea.SetActive(false);
    }

    private void FixedUpdate()
    {
        SpwanTime -= Time.deltaTime;
        if(SpwanTime <= 0 )
        {
            AttackArea.SetActive(true);

            transform.position += new Vector3(m_Dir * m_Speed * Time.deltaTime,0,0);
            // The lifetime only counts down after the wind-up, so the object stays active for
            // about 1 s plus Life.
            m_Life -= Time.deltaTime;
            if (m_Life <= 0)
                gameObject.SetActive(false);
        }
    }
}
