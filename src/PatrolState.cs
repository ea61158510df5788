/*
 * Patrol state: runs Patrol each logic tick while reusing the IsMove animator bool and the state
 * name Move, so animator and name match the Move state.
 */
using UnityEngine;

public class PatrolState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsMove", true);
        currentEnemy.curStateName = "Move";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Patrol();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsMove", false);
    }
}
