/*
 * Skill state: entering marks the enemy as acting, raises IsSkill and names the state. Each logic
 * tick runs Skill, and exit lowers IsSkill.
 */
using UnityEngine;

public class SkillState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsSkill", true);
        currentEnemy.curStateName = "Skill";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Skill();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsSkill", false);
    }
}
