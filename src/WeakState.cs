/*
 * Weak state: entering marks the enemy as acting, raises IsWeak and names the state. Each logic
 * tick runs Weak, and exit lowers IsWeak.
 */
using UnityEngine;

public class WeakState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsWeak",true);
        currentEnemy.curStateName = "Weak";
    }
    public override void LogicUpdate()
    {
        currentEnemy.Weak();
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        currentEnemy.Anim.SetBool("IsWeak", false);
    }
}
