/*
 * Kills any GlassFloor whose collider stays in this trigger while that collider's layer bit is set
 * in targetLayer.
 */
using UnityEngine;

public class FloorAttack : MonoBehaviour
{
    [SerializeField]private LayerMask targetLayer;
    private void OnTriggerStay2D(Collider2D other)
    {
        if ((targetLayer.value & (1 << other.gameObject.layer)) > 0)
        {
            other.GetComponent<GlassFloor>()?.Kill();
        }
    }
}
