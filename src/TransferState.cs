/*
 * Transfer state: entering marks the enemy as acting and raises IsTransfer. The enemy's Transfer
 * runs only on ticks after isActioning has been cleared, so the move waits for the current action
 * to end; exit lowers IsTransfer.
 */
using UnityEngine;

public class TransferState : BaseState
{
    public override void OnEnter(EnemyUnit enemy)
    {
        currentEnemy = enemy;
        currentEnemy.isActioning = true;
        currentEnemy.Anim.SetBool("IsTransfer", true);
        currentEnemy.curStateName = "Transfer";
    }
    public override void LogicUpdate()
    {
        if (!currentEnemy.isActioning)
        {
            currentEnemy.Transfer();
        }
    }
    public override void PhysicsUpdate()
    {
    }

    public override void OnExit()
    {
        Debug.Log("TransferExit");
        currentEnemy.Anim.SetBool("IsTransfer", false);
        
    }
}
