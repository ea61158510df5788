/*
 * A pooled projectile. Once Init turns it on, it flies along its local up axis at Speed and
 * deactivates itself after Life seconds.
 */
using UnityEngine;

public class BigFireBall : MonoBehaviour
{
    [SerializeField] GameObject AttackArea;
    [SerializeField] float Speed;
    [SerializeField] float Life;
    float m_Life;
    public void Init()
    {
        // Adds a random spread of up to 15 degrees either way to the rotation the caller set. For
        // example, an aim of 30° ends anywhere from 15° to 45°.
        float Index = Random.Range(-15f, 15f);
        Vector3 Z = this.transform.eulerAngles;
        Z.z += Index;
        this.transform.eulerAngles = Z;
        AttackArea.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        // Init must run each time a ball is reused; otherwise m_Life keeps its spent value and the
        // ball shuts off on its next step.
        m_Life = Life;
    }

    private void FixedUpdate()
    {
        this.transform.position += this.transform.up * Speed * Time.deltaTime;
        m_Life -= Time.deltaTime;
        if(m_Life <= 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
