/*
 * Relays parameterless calls, the kind animation events make, to the mask form. It also toggles
 * its own AttackArea object and plays sound effects. SkillMove starts the sweep that the Skill
 * state waits for.
 */
using UnityEngine;

public class Nyarlathotep_MaskAnimation : MonoBehaviour
{
    [SerializeField]
    NyarlathotepMask nyarlathotepMask;
    [SerializeField]
    GameObject AttackArea;

    public void ShootLightningPillar()
    {
        nyarlathotepMask.ShootLightningPillar();
    }

    public void ShootLightningBallEenemy()
    {
        nyarlathotepMask.ShootLightningBallEnemy();
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_LightningBallEenemy_Spawn");
    }

    public void ShootLightningLaser()
    {
        nyarlathotepMask.ShootLightningLaser();
    }

    public void SkillMove()
    {
        nyarlathotepMask.SkillMove_A();
    }

    /// <summary>
    /// This AttackArea is this component's own reference, set separately from the mask's field of
    /// the same name.
    /// </summary>
    public void ShowAttackArea()
    {
        AttackArea.SetActive(true);
    }

    public void HideAttackArea()
    {
        AttackArea.SetActive(false);
    }

    public void Attack_A_Start_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_Attack_A_Start");
    }

    public void Attack_A_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_Attack_A");
    }

    public void SkillSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5_Skill");
    }
}
