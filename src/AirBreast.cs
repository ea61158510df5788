/*
 * Flying summoned enemy that, after a one-second wind-up in idle, homes in on its target along
 * both axes until it dies. Awake builds the three state objects once and starts in idle. Spawn
 * resets position, health, flags and the timer, so the same instance can be spawned again. Update
 * and FixedUpdate forward to the current state only while isEnable is set. Idle and Move hold the
 * per-state behaviour, and death comes through the OnDie listener, which switches to the dead
 * state.
 */
using DG.Tweening;
using UnityEngine;

public class AirBreast : EnemyUnit
{
    private IdleState idleState;
    private MoveState moveState;
    private DeadState deadState;

    [SerializeField] private GameObject AttackArea;

    public void Awake()
    {
        idleState = new IdleState();
        moveState = new MoveState();
        deadState = new DeadState();
        curState = idleState;
        curState.OnEnter(this);
        isActioning = true;
        actionTimeCounter = 1f;
        // Every start, and every spawn, sets the material brightness to 1 and then fades it to 0.5
        // over one second.
        m_Render.material.SetFloat("_Brightness",1);
        m_Render.material.DOFloat(0.5f, "_Brightness", 1.0f);
        OnDie.AddListener(EnterDead);
    }

    public override void Spawn(Vector3 Pos)
    {
        transform.position = Pos;
        gameObject.SetActive(true);
        isDead = false;
        isHurt = false;
        isEnable = true;
        currentHealth = maxHealth;
        actionTimeCounter = 1f;
        isActioning = true;
        SwitchState(NPCState.Idle);
        m_Render.material.SetFloat("_Brightness", 1);
        m_Render.material.DOFloat(0.5f, "_Brightness", 1.0f);
    }

    public void Update()
    {
        Anim.SetBool("IsGround", physicsCheck.IsGround);
        if (isEnable)
            curState.LogicUpdate();
        
    }
    public void FixedUpdate()
    {
        if (isEnable)
            curState.PhysicsUpdate();
    }
    public override void Idle()
    {
        base.Idle();
        // While isActioning is true the unit counts down actionTimeCounter with its attack area
        // on. On the first Idle call after the counter reaches zero, it faces the target and
        // moves.
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            AttackArea.SetActive(true);
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
        }
        else
        {
            LookTarget(target.transform.position);
            SwitchState(NPCState.Move);
        }
    }

    public override void Move()
    {
        base.Move();
        if (isActioning)
        {
            rb2D.isKinematic = true;
            LookTarget(target.transform.position);
            if(Vector2.Distance(target.transform.position, transform.position) > 1)
            {
                float verDir = 0;
                // The unit aims half a unit above the target, with a 0.25 dead band. For example,
                // with the target at y 3 and the unit at y 2.6, the gap is 0.9, so verDir is 1.
                // With the unit at y 3.4, the gap is 0.1, so it holds its height.
                if (Mathf.Abs(target.transform.position.y + 0.5f - transform.position.y) < 0.25f)
                    verDir = 0;
                else
                    verDir = target.transform.position.y + 0.5f > transform.position.y ? 1 : -1;
                rb2D.velocity = new Vector2(faceDir * curSpeed * Time.deltaTime,verDir * curSpeed * Time.deltaTime);
            }
        }
    }

    public void EnterDead()
    {
        SwitchState(NPCState.Dead);
    }

    public override void Dead()
    {
        base.Dead();
        isActioning = false;
        isEnable = false;
        AttackArea.SetActive(false);
    }

    public override void SwitchState(NPCState state)
    {
        BaseState newState = null;
        switch (state)
        {
            case NPCState.Dead:
                newState = deadState;
                break;
            case NPCState.Idle:
                newState = idleState;
                break;
            case NPCState.Move:
                newState = moveState;
                break;
        }
        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }
}
