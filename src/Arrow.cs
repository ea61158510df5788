/*
 * Flies along its local up axis each physics step and deactivates itself once Life drops to zero.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    [SerializeField] private float Speed;
    [SerializeField] private float Life;

    [SerializeField] AudioClip audioClip;

    public void Init(float angle)
    {
        // Reset on every Init, so a reactivated arrow again gets a full five seconds before it
        // deactivates.
        Life = 5;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        if (audioClip)
        {
            ZalveTor.AudioManager.instance.PlaySE(audioClip.name);
        }
    }

    private void FixedUpdate()
    {
        transform.position += transform.up * Speed * Time.deltaTime;

        Life -= Time.deltaTime;
        if (Life <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
