/*
 * An enemy run by a state machine with idle, attack and dead states. Update and FixedUpdate pass
 * each frame to the current state while isEnable is set. In Idle it counts actionTimeCounter down,
 * then fires a three-bullet spread and switches to Attack. Attack returns to Idle once isActioning
 * is false, and Shoot clears that flag after the third bullet. Dying stops updates, kills its
 * tweens and notifies the mask.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class LightningBallEnemy : EnemyUnit
{
    [SerializeField]
    private NyarlathotepMask nyarlathotepMask;
    private IdleState idleState;
    private AttackState attackState;
    private DeadState deadState;

    public override void Spawn(Vector3 Pos)
    {
        base.Spawn(Pos);

        // The null check skips the switch when Awake has not yet built the states.
        if (idleState != null)
        {
            SwitchState(NPCState.Idle);
        }
        isHurt = false;
        isDead = false;
        isEnable = true;
        gameObject.SetActive(true);
    }

    public void Awake()
    {
        idleState = new IdleState();
        attackState = new AttackState();
        deadState = new DeadState();
        // The first state is entered directly because SwitchState calls OnExit on the current
        // state, which does not exist yet.
        curState = idleState;
        curState.OnEnter(this);
        isActioning = true;
        // The enemy waits 2 s before its first volley.
        actionTimeCounter = 2;

        OnDie.AddListener(EnterDead);
    }

    public void EnterDead()
    {
        SwitchState(NPCState.Dead);
    }

    public void OnEnable()
    {
        curState.OnEnter(this);
    }

    public void Update()
    {
        Anim.SetBool("IsGround", physicsCheck.IsGround);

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

    #region Action

    public override void Idle()
    {
        base.Idle();

        // While isActioning is set the counter runs down. On the first Idle call after it reaches
        // zero, the volley fires.
        if (isActioning)
        {
            print("Idle");
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
        }
        else
        {
            ShootLightningBullet();
            actionTimeCounter = 1;
            SwitchState(NPCState.Attack);
        }
    }

    public override void Attack()
    {
        base.Attack();

        if (!isActioning)
        {
            // Each return to Idle starts a new 2 s wait.
            actionTimeCounter = 2;
            SwitchState(NPCState.Idle);
        }
    }

    public override void Dead()
    {
        print("死亡");
        rb2D.isKinematic = false;
        isEnable = false;
        // Shoot tags its timer with SetTarget(transform), so killing this transform's tweens also
        // stops a pending bullet chain.
        transform.DOKill();
        nyarlathotepMask.OnLightningBallEnemyDead();
    }

    #endregion


    #region ShootAnimation

    public void ShootLightningBullet()
    {
        Shoot(0);
    }

    public void Shoot(int Index)
    {
        LightningBullet _Bullet = LightningBulletPool.instance.GetObj();
        _Bullet.transform.position = transform.position;

        // Angles step by 15 degrees: 165, 180 and 195 for Index 0, 1 and 2, with 0.15 s between
        // bullets.
        _Bullet.Init((Index * 15) + 165);
        Index++;
        if (Index < 3)
        {
            float Value = 0;
            DOTween.To(() => { return Value; },
                        (x) => { Value = x; },
                        1, 0.15f).SetTarget(transform).OnComplete(() =>
                        {
                            Shoot(Index);
                        });
        }
        else
        {
            isActioning = false;
        }
    }

    #endregion

    public override void SwitchState(NPCState state)
    {
        BaseState newState = null;
        switch (state)
        {
            case NPCState.Attack:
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
