/*
 * Enemy with three states. In Idle it waits out waitTimeCounter while isWait is set, then switches
 * to Attack when FoundPlayer reports the player. Attack holds until isActioning is cleared, then
 * starts a 2-second wait back in Idle.
 */
using UnityEngine;

public class Tentacle : EnemyUnit
{
    //狀態
    private IdleState idleState;
    private AttackState attackState;
    private DeadState deadState;

    /// <summary>
    /// The states are built before OnEnter so the first tick has a current state; target comes from
    /// the PlayerControl singleton, which must exist by then.
    /// </summary>
    public void Awake()
    {
        attackState = new AttackState();
        idleState = new IdleState();
        deadState = new DeadState();

        curState = idleState;
        curState.OnEnter(this);

        target = PlayerControl.instance.player;
    }
    public void OnEnable()
    {
    }

    public void Update()
    {
        // isEnable gates both ticks, so clearing it freezes the state machine.
        if (isEnable)
        {
            curState.LogicUpdate();
        }
    }
    public void FixedUpdate()
    {
        if (isEnable)
        {
            curState.PhysicsUpdate();
        }
    }
    //行動
    public override void Idle()
    {
        if (isWait)
        {
            waitTimeCounter -= Time.deltaTime;
            if (waitTimeCounter <= 0)
            {
                isWait = false;
            }
        }
        else
        {
            if (FoundPlayer())
            {
                SwitchState(NPCState.Attack);
            }
        }
    }

    public override void Attack()
    {
        if (!isActioning)
        {
            // Setting the wait before switching makes Idle count 2 seconds down before it looks
            // for the player again.
            waitTimeCounter = 2f;
            isWait = true;
            SwitchState(NPCState.Idle);
        }
    }
    public override void Dead()
    {
        base.Dead();
    }
    /// <summary>
    /// Only Attack, Dead and Idle are mapped here; callers must pass one of them.
    /// </summary>
    public override void SwitchState(NPCState state)
    {
        BaseState newState = null;
        switch (state)
        {
            case NPCState.Attack:
                print("切換成Attack");
                newState = attackState;
                break;
            case NPCState.Dead:
                newState = deadState;
                break;
            case NPCState.Idle:
                newState = idleState;
                break;
        }
        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }
}
