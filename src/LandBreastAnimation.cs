/*
 * Callbacks on the animated object that clear the hurt flag, switch the LandBreast off when its
 * death ends, and play the summon sound.
 */
using UnityEngine;

public class LandBreastAnimation : MonoBehaviour
{
    [SerializeField] private LandBreast Land_Breast;

    public void HurtOver()
    {
        Land_Breast.Anim.SetBool("IsHurt", false);
    }

    public void DeadOver()
    {
        Land_Breast.isEnable = false;
        Land_Breast.gameObject.SetActive(false);
    }

    public void SpwanSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOSS_3_Summon");
    }
}
