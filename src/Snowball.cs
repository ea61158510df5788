/*
 * Enemy that cycles between two states. Idle counts down a 10 s timer while isActioning is set and
 * switches to Attack once it is cleared. Attack shoots a fan of pooled arrows only when it finds
 * isActioning set, then resets the timer and returns to Idle.
 */
using UnityEngine;

public class Snowball : EnemyUnit
{

    #region 狀態機AI
    IdleState idleState;
    AttackState attackState;
    public void Awake()
    {
        idleState = new IdleState();
        attackState = new AttackState();
        curState = idleState;
        curState.OnEnter(this);

        isActioning = true;
        actionTimeCounter = 10f;
    }

    // Update is called once per frame
    public void Update()
    {
        if (isEnable)
            curState.LogicUpdate();
    }

    public void FixedUpdate()
    {
        if (isEnable)
        {
            curState.PhysicsUpdate();
        }
    }
    #endregion


    public override void Idle()
    {
        base.Idle();

        if (isActioning == true)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
                isActioning = false;
        }
        else
        {
            SwitchState(NPCState.Attack);
        }
    }

    public override void Attack()
    {
        base.Attack();
        // Clears isActioning before shooting, and the timer is reset to 10 s for the next cycle.
        if(isActioning == true)
        {
            isActioning = false;
            Shoot();
            actionTimeCounter = 10f;
            SwitchState(NPCState.Idle);
        }
    }

    public void Shoot()
    {
        for(int i =0;i< 8;i++)
        {
            Arrow arrow = ArrowPool.instance.GetObj();
            arrow.transform.position = transform.position;
            arrow.gameObject.SetActive(true);
            // The angle is -225 plus 12 times i, running -225, -213 and so on up to -141, an
            // 84-degree fan of eight arrows.
            float Angle = (i * 12)-225;
            arrow.Init(Angle);
        }
    }

    /// <summary>
    /// Only Attack and Idle are mapped. The old state's OnExit runs before the new state's OnEnter.
    /// </summary>
    public override void SwitchState(NPCState state)
    {
        BaseState nextState = null;
        switch (state)
        {
            case NPCState.Attack:
                nextState = attackState;
                break;
            case NPCState.Idle:
                nextState = idleState;
                break;
            default:
                break;
        }
        curState.OnExit();
        curState = nextState;
        curState.OnEnter(this);
    }

}
