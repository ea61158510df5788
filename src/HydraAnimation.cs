/*
 * Parameterless hooks that let the animator drive the Hydra. They toggle its isActioning and
 * isEnable flags, show or hide an attack area, trigger summon, unsummon and skill spawning, and
 * play voice clips.
 */
using UnityEngine;
using ZalveTor;

public class HydraAnimation : MonoBehaviour
{
    [SerializeField] private Hydra enemy;
    [SerializeField] GameObject AttackArea;

    public void AttackStart()
    {
    }

    public void AttackOver()
    {        
        // The state switches to Idle first, and isWait is set after that.
        enemy.SwitchState(NPCState.Idle);
        enemy.isWait = true;        
    }

    public void ShowAttackArea()
    {
        AttackArea.SetActive(true);
    }

    public void HideAttackArea()
    {
        AttackArea.SetActive(false);
    }

    public void DeadOver()
    {
        // Deactivates the whole boss object, not just this animation object.
        enemy.gameObject.SetActive(false);
    }

    public void ActionStart()
    {
        enemy.isActioning = true;
    }

    /// <summary>
    /// Clearing this makes the next update of Idle, Attack_A, Attack_B, Skill or Weak take its exit
    /// branch.
    /// </summary>
    public void ActionOver()
    {
        enemy.isActioning = false;
    }

    public void SpwanSkill()
    {
        enemy.SpawnSkill();
    }

    public void Summon()
    {
        enemy.Summon();
    }

    public void UnSummon()
    {
        enemy.UnSummon();
    }

    public void SetEnable()
    {
        enemy.isEnable = true;
    }

    /// <summary>
    /// While isEnable is false, Hydra's Update and FixedUpdate stop advancing the current state.
    /// </summary>
    public void UnEnable()
    {
        enemy.isEnable = false;
    }

    public void Attack_0_Voice()
    {
        AudioManager.instance.PlaySE("Boss_0_battle voice 01");
    }

    public void Attack_1_Voice()
    {
        AudioManager.instance.PlaySE("Boss_0_battle voice 02");
    }

    public void Skill_Voice()
    {
        AudioManager.instance.PlaySE("Boss_0_battle voice 03");
    }

    public void Hurt_Voice()
    {
        AudioManager.instance.PlaySE("Boss_0_battle voice 04");
    }

    public void Die_Voice()
    {
        AudioManager.instance.PlaySE("Boss_0_battle voice 05");
    }
}
