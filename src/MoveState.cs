/*
 * Move state: entering marks the enemy as acting and raises IsMove. Movement runs from the physics
 * tick, not the logic tick, and exit lowers IsMove.
 */
using UnityEngine;

public class MoveState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsMove",true);
        currentEnemy.curStateName = "Move";
    }
    public override void LogicUpdate()
    {
       
    }
    public override void PhysicsUpdate()
    {
        currentEnemy.Move();
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsMove", false);
    }
}
