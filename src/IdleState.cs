/*
 * Idle state: entering marks the enemy as acting, raises IsIdle and names the state. Each logic
 * tick runs the enemy's Idle, and exit lowers IsIdle.
 */
using UnityEngine;

public class IdleState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsIdle",true);
        currentEnemy.curStateName = "Idle";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Idle();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsIdle",false);
    }
}
