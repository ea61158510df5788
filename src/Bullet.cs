/*
 * Fires a projectile in a fixed direction aimed at a target at Init. It plays an optional sound
 * and deactivates itself after five seconds.
 */
using ZalveTor;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float Speed;
    [SerializeField] private float Life;
    [SerializeField] private Transform Target;
    [SerializeField] private AudioClip audioClip;

    public void Init(Transform target)
    {
        Target = target;
        Life = 5f;
        Vector3 direction = Target.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // The sprite's up axis is its forward, hence the 90-degree offset. A target straight to
        // the right gives atan2 = 0, so the rotation is -90 and up points right.
        transform.rotation = Quaternion.Euler(0, 0, angle - 90);
        if (audioClip)
        {
            AudioManager.instance.PlaySE(audioClip.name);
        }
    }

    private void FixedUpdate()
    {
        // The heading is set only in Init, so the bullet does not track a target that moves
        // afterwards.
        transform.position += transform.up * Speed * Time.deltaTime;
        Life -= Time.deltaTime;
        if (Life <= 0)
        {
            // The object is deactivated rather than destroyed. Init resets Life, so a reused
            // bullet gets a fresh five seconds.
            gameObject.SetActive(false);
        }
    }
}
