/*
 * Chase state: entering marks the enemy as acting, raises IsChase and names the state. Each logic
 * tick runs Chase, and exit lowers IsChase.
 */
using UnityEngine;

public class ChaseState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsChase", true);
        currentEnemy.curStateName = "Chase";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Chase();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsChase", false);
    }
}
