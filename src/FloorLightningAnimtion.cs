/*
 * Animation-event hook that plays a sound effect through the audio manager.
 */
using UnityEngine;

public class FloorLightningAnimtion : MonoBehaviour
{
    public void IdleSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("");
    }
}
