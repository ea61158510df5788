/*
 * Runs the first form of a boss as a state machine. Update and FixedUpdate forward to the current
 * state object, and that state calls back into overrides such as Idle, Attack, Move and Weak,
 * which choose the next step and call SwitchState. Steps share timing through isActioning and
 * actionTimeCounter: a step either counts the counter down to zero or waits for a DOTween
 * completion callback to clear isActioning. Idle picks moves and attacks from health, ground
 * contact and random rolls. Once health is at or below half, Idle sets the "IsMask" animator flag
 * instead.
 */
using UnityEngine;
using DG.Tweening;

public class Nyarlathotep : EnemyUnit
{
    IdleState idleState;
    AttackState attackState;
    SkillState skillState;
    public WeakState weakState;
    MoveState moveState;
    DeadState deadState;

    TransferState transferState;
    public TrailRenderer trailRenderer;

    /// <summary>
    /// Selects the Attack branch: 0 runs Attack_A, 1 runs Attack_B and 2 runs Attack_C. Idle also
    /// copies it to the animator's AttackMode integer.
    /// </summary>
    [Header("攻擊模式")]
    [Foldout("狀態機", false)]
    public int AttackMode;

    [Foldout("戰鬥用元件", false)]
    public Transform Launcher;

    [SerializeField]
    Floor_LightningGroup Floor_Lightning;
    [SerializeField]
    LightWave Light_Wave;
    [SerializeField]
    Air_LightningBallGroup Air_LightningBalls;


    [SerializeField]
    Transform A_Pos;
    [SerializeField]
    Transform B_Pos;
    [SerializeField]
    Transform CenterPos;
    [SerializeField]
    GameObject AttackArea;

    bool IsSkill = false;
    /// <summary>
    /// Records which side the player was on when the latest tween move began: -1 when the player is
    /// to the left, 1 otherwise. Move compares it with faceDir.
    /// </summary>
    int MoveDir = 0;

    /// <summary>
    /// Sine phase for MoveSinY. It is reset to 0 before each wave flight and advanced by 0.08 on
    /// each tween update.
    /// </summary>
    float WaveMoveValue = 0;

    /// <summary>
    /// Last A_Pos or B_Pos destination. The airborne branch of Idle flips it so wave flights
    /// alternate; while it is still null that branch picks A_Pos first.
    /// </summary>
    Transform TempPos;


    /// <summary>
    /// Builds one instance of each state and enters Idle with a 2 second wait before the first
    /// decision. OnDie is routed to EnterDead. target is read from PlayerControl here, so that
    /// instance must exist before this object wakes.
    /// </summary>
    public void Awake()
    {
        idleState = new IdleState();
        attackState = new AttackState();
        skillState = new SkillState();
        weakState = new WeakState();
        moveState = new MoveState();
        transferState = new TransferState();
        deadState = new DeadState();

        curState = idleState;                                               //狀態初始Idle
        curState.OnEnter(this);

        isActioning = true;
        actionTimeCounter = 2f;
        OnDie.AddListener(EnterDead);

        target = PlayerControl.instance.player;
    }

    /// <summary>
    /// On death this only sets the animator flag; it does not call SwitchState.
    /// </summary>
    public void EnterDead()
    {
        Anim.SetBool("IsMask", true);
    }

    /// <summary>
    /// Unity runs Awake before OnEnable, so on first activation Idle's OnEnter runs a second time.
    /// Later re-activations re-enter whatever state was current.
    /// </summary>
    public void OnEnable()
    {
        curState.OnEnter(this);
    }

    // Update is called once per frame
    public void Update()
    {
        //行為狀態機
        Anim.SetBool("IsGround", physicsCheck.IsGround);
        // isEnable gates all state logic, in both Update and FixedUpdate. Dead and
        // NyarlathotepAnimation.TransformOver clear it.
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

    /// <summary>
    /// Returns true only while health is strictly above the given percent of maxHealth. With
    /// maxHealth 200 and percentage 50, TargetValue is 100, so 101 passes and 100 fails.
    /// </summary>
    public bool ActionModeCheck(float percentage)
    {
        float TargetValue = maxHealth * (percentage / 100);
        print("currentHealth:" + currentHealth + "  TargetValue:" + TargetValue);
        return currentHealth > maxHealth * (percentage / 100);
    }

    /// <summary>
    /// Compares horizontal distance only; height difference is ignored.
    /// </summary>
    public bool DistanceCheck(float Dis)
    {
        return Mathf.Abs(transform.position.x - target.transform.position.x) < Dis;
    }

    /// <summary>
    /// A target to the right gives scale x -1 and faceDir 1, and a target to the left gives scale x
    /// 1 and faceDir -1. At equal x the facing is left as it was.
    /// </summary>
    public override void LookTarget(Vector3 Pos)
    {
        float x = this.transform.position.x - Pos.x;

        if (x < 0)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
            faceDir = 1;
            return;
        }
        else if (x > 0)
        {
            this.transform.localScale = new Vector3(1, 1, 1);
            faceDir = -1;
        }

    }

    public override void Idle()
    {
        base.Idle();
        // No decision is made until the wait runs out, and the counter only advances while
        // isActioning is true.
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
            return;
        }

        if (ActionModeCheck(50))
        {
            print("血量高於50");
            if (physicsCheck.IsGround)
            {
                // Random.Range with int arguments excludes 3, so this is a 1 in 3 roll. On success
                // the boss repositions to A_Pos or B_Pos, each with equal chance.
                if (Random.Range(0, 3) == 1)
                {
                    bool b = UnityEngine.Random.value >= 0.5f;

                    TempPos = b ? A_Pos : B_Pos;

                    MoveToPos(TempPos);

                    SwitchState(NPCState.Move);
                    return;
                }

                // Otherwise attack mode 0 or 2 is chosen with equal chance. The 3 seconds set
                // below is the countdown that Attack_A or Attack_C then runs.
                bool tmp = UnityEngine.Random.value >= 0.5f;

                AttackMode = tmp ? 0 : 2;
                switch (AttackMode)
                {
                    case 0://A閃電
                        ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 01");
                        break;
                    case 2://C光波
                        ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 03");
                        break;
                }

                actionTimeCounter = 3;
                LookTarget(target.transform.position);
                Anim.SetInteger("AttackMode", AttackMode);
                SwitchState(NPCState.Attack);
            }
            else
            {
                TempPos = TempPos == A_Pos ? B_Pos : A_Pos;

                WaveMoveValue = 0;
                WaveMoveToPos(TempPos);

                AttackMode = 1;
                ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 02");
                Anim.SetInteger("AttackMode", AttackMode);
                SwitchState(NPCState.Attack);
            }
        }
        else
        {
            Anim.SetBool("IsMask", true);
        }
    }

    public void ShootAirLightningBall()
    {
        print("飛行閃電球");
        Air_LightningBalls.Spawn();
    }


    public void ShootFloorLightning()
    {
        // The group is placed at Launcher before Spawn so its lightning starts there.
        this.Floor_Lightning.transform.position = Launcher.position;
        Floor_Lightning.Spawn();
    }

    public void ShootLightWave()
    {
        Light_Wave.transform.position = Launcher.position;
        // faceDir (1 right, -1 left) is passed so the wave is set up for the way the boss
        // currently faces.
        Light_Wave.Init(faceDir);
    }

    /// <summary>
    /// Dispatches only when isAttack is set. A mode outside 0 to 2 runs no branch, and the state
    /// stays Attack.
    /// </summary>
    public override void Attack()
    {
        base.Attack();
        print("AttackMode:" + AttackMode);
        if (isAttack)
        {
            switch (AttackMode)
            {
                case 0:
                    Attack_A();
                    break;
                case 1:
                    Attack_B();
                    break;
                case 2:
                    Attack_C();
                    break;
            }
        }
    }

    /// <summary>
    /// Counts down the 3 seconds set in Idle, then returns to Idle with 5 seconds to wait there.
    /// </summary>
    public void Attack_A()
    {
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
            return;
        }

        actionTimeCounter = 5;
        SwitchState(NPCState.Idle);
    }

    /// <summary>
    /// Has no countdown of its own: it waits for MoveX's completion to clear isActioning. It then
    /// faces the player, hands the body back to physics so it can fall, and idles for 3 seconds.
    /// </summary>
    public void Attack_B()
    {

        if (isActioning) return;

        LookTarget(target.transform.position);
        rb2D.isKinematic = false;

        actionTimeCounter = 3;
        SwitchState(NPCState.Idle);
    }

    /// <summary>
    /// Counts down the 3 seconds set in Idle, then idles for 3 seconds.
    /// </summary>
    public void Attack_C()
    {
        print("光波發射");
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }

            return;
        }

        actionTimeCounter = 3;
        SwitchState(NPCState.Idle);
    }

    /// <summary>
    /// Turning kinematic off hands the body back to physics. Clearing isEnable stops Update and
    /// FixedUpdate from driving any state.
    /// </summary>
    public override void Dead()
    {
        print("死亡");
        rb2D.isKinematic = false;
        isEnable = false;


    }

    /// <summary>
    /// Kills earlier transform tweens and turns physics off before a 1 second tween to CenterPos.
    /// Completion clears isActioning.
    /// </summary>
    public void MoveToCenter()
    {
        transform.DOKill();
        rb2D.isKinematic = true;

        if (this.transform.position.x > target.transform.position.x)
            MoveDir = -1;
        else
            MoveDir = 1;

        transform.DOMove(CenterPos.position, 1).
        OnComplete(() =>
        {
            isActioning = false;
        });
    }

    /// <summary>
    /// DOKill stops an earlier transform tween so it does not keep moving the body. Kinematic mode
    /// keeps physics out of the 1 second move, and the tween's completion clears isActioning, which
    /// Move waits for.
    /// </summary>
    public void MoveToPos(Transform Pos)
    {
        transform.DOKill();
        rb2D.isKinematic = true;

        if (this.transform.position.x > target.transform.position.x)
            MoveDir = -1;
        else
            MoveDir = 1;

        transform.DOMove(Pos.position, 1).
        OnComplete(() =>
        {
            isActioning = false;
        });
    }

    /// <summary>
    /// Faces the destination, then uses a 0.5 second tween of a local value purely as a delay
    /// before MoveX starts the horizontal leg.
    /// </summary>
    public void WaveMoveToPos(Transform Pos)
    {
        transform.DOKill();
        LookTarget(Pos.position);

        rb2D.isKinematic = true;

        if (this.transform.position.x > target.transform.position.x)
            MoveDir = -1;
        else
            MoveDir = 1;

        float Value = 0;
        DOTween.To(() => Value, x => Value = x, 1, 0.5f).OnComplete(
            () =>
            {
                MoveX(Pos);
            }
            );
    }

    public void MoveX(Transform Pos)
    {
        // DOMoveX drives only x, over 3 seconds at constant speed in the fixed update loop. The y
        // offsets that MoveSinY adds on each update are therefore kept. Completion clears
        // isActioning for Attack_B.
        transform.DOMoveX(Pos.position.x, 3).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed, true).OnUpdate(() =>
          {
              MoveSinY();
          }).
        OnComplete(() =>
        {
            isActioning = false;
        });
    }

    /// <summary>
    /// Vertical speed is sin(phase) times 5 units per second, so the boss bobs with at most 5 units
    /// per second. Because the phase grows 0.08 per call, one full swing takes about 79 calls (2π /
    /// 0.08).
    /// </summary>
    public void MoveSinY()
    {
        WaveMoveValue += 0.08f;

        float Offset_y = Mathf.Sin(WaveMoveValue);
        transform.position += new Vector3(0, Offset_y * 5 * Time.deltaTime, 0);
    }

    /// <summary>
    /// Sets velocity directly: x is the signed gap to the player and y is the absolute gap, raised
    /// to at least 10. A gap of 4 gives (±4, 10); a gap of 15 gives (±15, 15).
    /// </summary>
    public void JumpToTargetPosition()
    {
        float x = target.transform.position.x - transform.position.x;

        jumpForce = Mathf.Abs(transform.position.x - target.transform.position.x);
        jumpForce = Mathf.Clamp(jumpForce, 10, jumpForce);
        print("jumpForce:" + jumpForce);
        Vector2 forceVec = new Vector2(x, jumpForce);

        rb2D.velocity = forceVec;
    }

    public override void Move()
    {
        // Once the tween's completion clears isActioning, the boss faces the player and idles for
        // 2 seconds.
        if (!isActioning)
        {
            LookTarget(target.transform.position);
            actionTimeCounter = 2;
            SwitchState(NPCState.Idle);
        }
        else
        {
            // dir is 1 while the boss faces the side the player was on when the move began, and -1
            // otherwise.
            int dir = faceDir == MoveDir ? 1 : -1;
            Anim.SetInteger("MoveDir", dir);
        }
    }

    /// <summary>
    /// Returns to Idle as soon as isActioning is cleared.
    /// </summary>
    public override void Transfer()
    {
        if (!isActioning)
        {
            SwitchState(NPCState.Idle);
        }
    }

    /// <summary>
    /// Once isActioning clears, hands the body back to physics and enters Weak with a 5 second
    /// countdown.
    /// </summary>
    public override void Skill()
    {
        if (!isActioning)
        {
            rb2D.isKinematic = false;
            actionTimeCounter = 5;
            SwitchState(NPCState.Weak);
        }
    }

    public override void Weak()
    {
        print("Weak");
        base.Weak();

        // The countdown advances only while grounded, so a boss still falling stays weak. When the
        // countdown ends, the boss goes to Idle with 1 second to wait.
        if (isActioning)
        {
            if (physicsCheck.IsGround)
            {
                actionTimeCounter -= Time.deltaTime;
                if (actionTimeCounter <= 0)
                {
                    isActioning = false;
                }
            }
        }
        else
        {
            actionTimeCounter = 1;
            SwitchState(NPCState.Idle);
        }
    }

    /// <summary>
    /// Each NPCState maps to the instance built in Awake. The old state's OnExit always runs before
    /// the new one's OnEnter.
    /// </summary>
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
            case NPCState.Move:
                newState = moveState;
                break;
            case NPCState.Skill:
                newState = skillState;
                break;
            case NPCState.Transfer:
                newState = transferState;
                break;
            case NPCState.Weak:
                newState = weakState;
                break;
        }

        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }

    /// <summary>
    /// Both Hurt overloads refresh the shared enemy HP bar with a 0.5 second tween after the base
    /// Hurt runs.
    /// </summary>
    public override void Hurt(Attack Attacker)
    {
        base.Hurt(Attacker);

        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }

    public override void Hurt(int Damage)
    {
        base.Hurt(Damage);
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }
}
