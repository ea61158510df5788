/*
 * Plays the light wave's shooting sound through the shared audio manager.
 */
using UnityEngine;

public class LightWaveAnimation : MonoBehaviour
{
    public void ShootSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_5_LightWave_Shoot");
    }
}
