/*
 * Ground-walking summoned enemy that alternates between waiting and chasing its target along x.
 * Awake creates the three states once and starts in idle. Spawn places the unit with a kinematic
 * body and a hidden attack area and resets health, flags and the two-second timer, so the same
 * instance can be spawned again. Update and FixedUpdate forward to the current state only while
 * isEnable is set, and OnDie leads to the dead state, which stops both.
 */
using UnityEngine;

public class LandBreast : EnemyUnit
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
        actionTimeCounter = 2f;
        OnDie.AddListener(EnterDead);
    }

    public override void Spawn(Vector3 Pos)
    {
        Anim.SetBool("IsGround", physicsCheck.IsGround);
        rb2D.isKinematic = true;
        transform.position = Pos;
        AttackArea.SetActive(false);
        gameObject.SetActive(true);
        isDead = false;
        isHurt = false;
        isEnable = true;
        isActioning = true;
        actionTimeCounter = 2f;
        currentHealth = maxHealth;
        SwitchState(NPCState.Idle);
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

        if (isActioning)
        {
            AttackArea.SetActive(true);
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
        }
        else
        {
            // Physics is enabled only once the wait is over, so the unit can fall and walk.
            rb2D.isKinematic = false;
            LookTarget(target.transform.position);
            SwitchState(NPCState.Move);
        }
    }

    public override void Move()
    {
        base.Move();
        AttackArea.SetActive(true);
        // Steering happens only on the ground; in the air, velocity is left to the physics.
        if (isActioning && physicsCheck.IsGround)
        {
            LookTarget(target.transform.position);
            // Only x matters here. Beyond 0.5 units horizontally, the unit walks toward the target
            // and keeps its vertical speed. Within that range, the timer resets to two seconds and
            // the unit idles again, which adds a pause after each approach.
            if(Mathf.Abs(target.transform.position.x - transform.position.x) > 0.5f)
            {
                AttackArea.SetActive(true);
                rb2D.velocity = new Vector2(faceDir * curSpeed * Time.deltaTime, rb2D.velocity.y);
            }
            else
            {
                actionTimeCounter = 2f;
                SwitchState(NPCState.Idle);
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
