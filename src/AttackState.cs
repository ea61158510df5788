/*
 * Attack state: entering marks the enemy as acting and attacking and raises the IsAttack animator
 * bool. Every logic tick runs the enemy's Attack, and exit clears only the attack flag and the
 * bool.
 */
using UnityEngine;

public class AttackState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;

        currentEnemy.isActioning= true;
        currentEnemy.isAttack = true;

        currentEnemy.Anim.SetBool("IsAttack", true);
        currentEnemy.curStateName = "Attack";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Attack();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.isAttack = false;
        currentEnemy.Anim.SetBool("IsAttack", false);
    }
    
}
