/*
 * Small helpers on the animated object that clear the hurt flag, switch the AirBreast off when its
 * death ends, and play the summon or flight sounds.
 */
using UnityEngine;

public class AirBreastAnimation : MonoBehaviour
{
    [SerializeField] private AirBreast Air_Breast;

    public void HurtOver()
    {
        Air_Breast.Anim.SetBool("IsHurt", false);
    }

    public void DeadOver()
    {
        Air_Breast.isEnable = false;
        Air_Breast.gameObject.SetActive(false);
    }

    public void SpwanSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_3_Summon");
    }

    public void FlySE()
    {
        // Picks one of the two move sounds with even odds.
        string SEName = Random.value >= 0.5f ? "BOSS_3_AirBreast_Move_0" : "BOSS_3_AirBreast_Move_1";
        ZalveTor.AudioManager.instance.PlaySE(SEName);
    }
}
