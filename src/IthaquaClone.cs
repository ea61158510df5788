/*
 * Clone of the boss with only idle, attack and dead states. Spawn places and resets it, and Idle
 * waits out a countdown before picking one of two attacks. Each attack returns to Idle once
 * isActioning is cleared by ThrusOver or an animation event. On death the clone waits for
 * isActioning to clear, then reports to the linked Ithaqua through KillClone so the boss can count
 * the clones left.
 */
using System;
using UnityEngine;
using DG.Tweening;
using ZalveTor;

/// <summary>
/// 普通分身
/// </summary>
public class IthaquaClone : EnemyUnit
{
    [SerializeField] Ithaqua ithaqua;
    [HeaderAttribute("攻擊模式")]
    [Foldout("狀態機", false)]
    [SerializeField] int AttackMode;

    [Foldout("戰鬥用元件", false)]
    [SerializeField] Transform Launcher;

    public TrailRenderer trailRenderer;
    [SerializeField] GameObject AttackArea;

    /// <summary>
    /// Resets health and flags each time a clone is reused. Activating the object runs Awake on
    /// first use, and the null check covers the case where curState does not exist yet.
    /// </summary>
    public override void Spawn(Vector3 Pos)
    {
        Debug.print("Spawn");
        transform.position = Pos;
        gameObject.SetActive(true);
        currentHealth = maxHealth;
        isDead = false;
        isHurt = false;
        isEnable = true;
        if (curState != null)
        {
            SwitchState(NPCState.Idle);
        }
    }
    #region 狀態機AI
    IdleState idleState;
    AttackState attackState;
    DeadState deadState;
    TransferState transferState;
    public void Awake()
    {
        // Starts in Idle with a 1 s wait, and only these three states are built.
        idleState = new IdleState();
        attackState = new AttackState();
        deadState = new DeadState();
        curState = idleState;
        curState.OnEnter(this);

        isActioning = true;
        actionTimeCounter = 1f;

        AttackMode = 0;
        

        OnDie.AddListener(EnterDead);
    }

    public void OnEnable()
    {
        curState.OnEnter(this);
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
        {
            curState.PhysicsUpdate();
        }
    }
    #endregion

    #region  各種行為
    /// <summary>
    /// Counts down while isActioning is set. After that, the clone faces the target and picks
    /// attack 0 or 1, since the int Random.Range excludes 2.
    /// </summary>
    public override void Idle()
    {
        base.Idle();

        if (isActioning == true)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
                isActioning = false;
            AttackArea.SetActive(false);
        }
        else
        {
            Debug.print("LookTarget:"+target.transform.position.ToString());
            LookTarget(target.transform.position);
            AttackMode = UnityEngine.Random.Range(0, 2);
            Anim.SetInteger("AttackMode", AttackMode);
            SwitchState(NPCState.Attack);
        }
    }

    /// <summary>
    /// The same dash as the boss: an impulse by rushForce and a 0.1 s tween that calls Rushing on
    /// every update and RushOver on completion.
    /// </summary>
    public override void Rush()
    {
        Debug.print("RushForce:" + rushForce.ToString());
        base.Rush();
        AttackArea.SetActive(true);
        trailRenderer.enabled = true;
        isInvulnerable = true;
        rb2D.AddForce(new Vector3(faceDir, 0, 0) * rushForce, ForceMode2D.Impulse);

        AudioManager.instance.PlaySE("SE-4.Glide");
        rushTimer = 0.1f;
        float TempTime = rushTimer;
        float Value = 0;
        rush_Tweener = DOTween.To(() => Value, x => Value = x, 1, TempTime)
            .OnUpdate(() => {
                Rushing();
            }).OnComplete(() => {
                RushOver();
            });
    }

    public override void RushOver()
    {
        base.RushOver();
        isRush = false;
        trailRenderer.enabled = false;
        isInvulnerable = false;
        Debug.print("完整結束");
    }

    public override void Rushing()
    {
        if (isRush)
        {
            float CurVelociy = rb2D.velocity.x;
            CurVelociy = Mathf.Lerp(0, CurVelociy, rushTimer);
            rushTimer -= Time.deltaTime * 0.25f;
            rb2D.velocity = new Vector2(CurVelociy, rb2D.velocity.y);
            // This early stop resets the dash flags inline instead of calling RushOver, so
            // base.RushOver does not run on this path.
            if (Mathf.Abs(rb2D.velocity.x) < 0.1f)
            {
                isRush = false;
                trailRenderer.enabled = false;
                isInvulnerable = false;
                rush_Tweener.Kill();
                Debug.print("提早結束");
            }
        }
    }

    /// <summary>
    /// Thrust with an impulse of 25 and a 1 s tween. ThrusOver zeroes horizontal speed and clears
    /// isActioning, which lets the current attack return to Idle.
    /// </summary>
    public void Thrust()
    {
        Debug.print("Thrust");
        isRush = true;
        trailRenderer.enabled = true;
        isInvulnerable = true;
        AttackArea.SetActive(true);
        rb2D.AddForce(new Vector3(faceDir, 0, 0) * 25f, ForceMode2D.Impulse);
        AudioManager.instance.PlaySE("SE-4.Glide");
        rushTimer = 1f;
        float TempTime = rushTimer;
        float Value = 0;

        rush_Tweener = DOTween.To(() => Value, x => Value = x, 1, TempTime)
            .OnUpdate(() => {
                Thrusting();
            }).OnComplete(() => {
                ThrusOver();
            });
    }

    public void Thrusting()
    {
        if (isRush)
        {
            float CurVelociy = rb2D.velocity.x;
            // rushTimer starts at 1 and drops by a quarter of each frame time, so the slowdown
            // compounds gently until speed falls below 0.1.
            CurVelociy = Mathf.Lerp(0, CurVelociy, rushTimer);
            rushTimer -= Time.deltaTime * 0.25f;
            rb2D.velocity = new Vector2(CurVelociy, rb2D.velocity.y);
            if (Mathf.Abs(rb2D.velocity.x) < 0.1f)
            {
                ThrusOver();
                rush_Tweener.Kill();
            }
        }
    }

    public void ThrusOver()
    {
        isRush = false;
        AttackArea.SetActive(false);
        trailRenderer.enabled = false;
        isInvulnerable = false;
        rb2D.velocity = new Vector2(0, rb2D.velocity.y);
        Debug.print("完整結束");
        isActioning = false;
    }


    public override void Attack()
    {
        base.Attack();
        Debug.print("AttackMode:" + AttackMode.ToString());
        if (isAttack)
        {
            // Only modes 0 and 1 are handled, and any other value leaves the clone in Attack.
            switch (AttackMode)
            {
                case 0:
                    Attack_A();
                    break;
                case 1:
                    Attack_B();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Both attacks wait for isActioning to clear, then set a 1 s wait and go back to Idle.
    /// </summary>
    public void Attack_A()
    {
        Debug.print("五連斬擊");
        if (isActioning == false)
        {
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
        }
    }

    public void Attack_B()
    {
        Debug.print("突刺攻擊");
        if (isActioning == false)
        {
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
        }
    }

    #endregion



    public void EnterDead()
    {
        SwitchState(NPCState.Dead);
    }

    public override void Dead()
    {
        base.Dead();
        // While isActioning is set, this only keeps the hit area off. Once it clears, the clone
        // reports to the boss, and clearing isEnable stops state updates.
        if (isActioning)
        {
            AttackArea.SetActive(false);
        }
        else
        {
            ithaqua.KillClone();
            isEnable = false;
        }
    }


    /// <summary>
    /// Dead also hides the hit area at once. The old state's OnExit runs before the new state's
    /// OnEnter.
    /// </summary>
    public override void SwitchState(NPCState state)
    {
        BaseState nextState = null;
        switch (state)
        {
            case NPCState.Attack:
                nextState = attackState;
                break;
            case NPCState.Dead:
                nextState = deadState;
                AttackArea.SetActive(false);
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
