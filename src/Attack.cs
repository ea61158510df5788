/*
 * Applies damage to any GameUnit on the target layers for as long as it stays inside this object's
 * 2D trigger. A hit can also spawn a pooled hit effect and shake the camera. Damage is applied by
 * passing this Attack to the unit's Hurt method.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
    [SerializeField] private bool IsHitEffect;
    public GameUnit m_Unit;
    public bool IsShake;
    public int damage;
    public float attackRange;
    public float attackRate;
    [SerializeField] private LayerMask targetLayer;
    public void Awake()
    {
        m_Unit = GetComponentInParent<GameUnit>();
        if (m_Unit == null)
        {
            m_Unit = GetComponent<GameUnit>();
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Checks the collider's layer bit against the mask. For example, layer 8 gives 1 << 8 =
        // 256, which passes only if bit 8 is set in targetLayer.
        if (0 < (targetLayer.value & (1 << other.gameObject.layer)))
        {
            // A collider without a GameUnit yields null here, which is not equal to false, so it
            // is skipped.
            if (other.GetComponent<GameUnit>()?.isInvulnerable == false)
            {
                print("Hit:" + other.name);
                other.GetComponent<GameUnit>()?.Hurt(this);
                // This is checked after Hurt, so no hit effect appears on a blow that drops health
                // to zero or below. The camera shake below still runs.
                if (other.GetComponent<GameUnit>()?.currentHealth > 0)
                {
                    if (IsHitEffect)
                    {
                        HitEffect hit = HitEffectPool.instance.GetObj();
                        hit.transform.position = new Vector3(other.gameObject.transform.position.x + Random.Range(-0.15f, 0.15f), transform.position.y + 0.5f, 0);
                        hit.Show();
                    }

                }
                if (IsShake)
                {
                    CameraControl.instance.Shake();
                }
            }
        }
    }
}
