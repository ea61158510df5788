/*
 * Contract for enemy states; OnEnter stores the enemy that the tick and exit hooks act on.
 */
using UnityEngine;

public abstract class BaseState
{
    protected EnemyUnit currentEnemy;

    public abstract void OnEnter(EnemyUnit enemy);

    public abstract void LogicUpdate();
    public abstract void PhysicsUpdate();

    public abstract void OnExit();
    

}
