/*
 * Relays parameterless calls, the kind Unity animation events make, to the first-form boss and
 * plays matching sound effects. TransformOver replaces the first form with the mask form.
 */
using UnityEngine;

public class NyarlathotepAnimation : MonoBehaviour
{

    [SerializeField]
    Nyarlathotep nyarlathotep;
    [SerializeField]
    NyarlathotepMask nyarlathotepMask;
    /// <summary>
    /// Stops and hides the body, then copies its position and scale so the mask appears in the same
    /// place facing the same way. It then activates the mask and shows the glass floors.
    /// </summary>
    public void TransformOver()
    {
        nyarlathotep.isEnable = false;
        nyarlathotep.gameObject.SetActive(false);

        nyarlathotepMask.transform.position = nyarlathotep.transform.position;
        nyarlathotepMask.transform.localScale = nyarlathotep.transform.localScale;
        nyarlathotepMask.gameObject.SetActive(true);

        nyarlathotepMask.SpwanFloor();
    }

    public void ChangeToMaskSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_5_ChangeMask");
    }

    public void ShootAirLightningBall()
    {
        nyarlathotep.ShootAirLightningBall();
    }
    public void ShootAirLightningBallSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_5_AirLightningBall");
    }

    public void ShootFloorLightning()
    {
        nyarlathotep.ShootFloorLightning();
    }

    public void ShootLightWave()
    {
        nyarlathotep.ShootLightWave();
        ZalveTor.AudioManager.instance.PlaySE("BOSS_5_LightWave_Spawn");
    }

    public void ShootLightWaveOver()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_5_LightWave_Destory");
    }
}
