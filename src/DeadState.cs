/*
 * Dead state: entering marks the enemy as acting, raises IsDead and names the state. Each logic
 * tick runs Dead, and exit lowers IsDead.
 */
using UnityEngine;

public class DeadState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsDead", true);
        currentEnemy.curStateName = "Dead";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Dead();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsDead", false);
    }
}
