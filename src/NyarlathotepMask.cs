/*
 * Runs the boss's mask form with the same state-machine pattern as the first form. The current
 * state calls Idle, Attack, Move, Transfer or Skill; each waits on actionTimeCounter or on a tween
 * callback that clears isActioning, then calls SwitchState. The first decision flies the mask to
 * CenterPos, and later decisions pick lightning attacks. The ball-enemy attack keeps the mask
 * invulnerable until OnLightningBallEnemyDead has counted four kills. At or below 20% health, a
 * timed sweep from A_Pos to B_Pos and back to center runs whenever the skill cooldown allows, and
 * SwitchState reports a win to GameManager on Dead.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NyarlathotepMask : EnemyUnit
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
    /// Selects Attack_A, Attack_B or Attack_C for values 0, 1 and 2, and is copied to the
    /// animator's AttackMode integer.
    /// </summary>
    [Header("攻擊模式")]
    [Foldout("狀態機", false)]
    [SerializeField]
    private int AttackMode;

    [Foldout("戰鬥用元件", false)]
    public Transform Launcher;

    [SerializeField]
    List<GlassFloor> GlassFloors;
    [SerializeField]
    LightningPillarGroup LightningPillars;
    [SerializeField]
    LightningBallEnemyGroup LightningBallEnemys;
    [SerializeField]
    LightningLaser m_LightningLaser;
    [SerializeField]
    Transform A_Pos;
    [SerializeField]
    Transform B_Pos;
    [SerializeField]
    Transform CenterPos;
    [SerializeField]
    GameObject AttackArea;

    /// <summary>
    /// Ball enemies still alive: set to 4 on spawn and decremented by OnLightningBallEnemyDead.
    /// </summary>
    public int LightningBallEnemyNum;

    /// <summary>
    /// Stays false until Transfer finishes the first move to CenterPos. While it is false, Idle
    /// only starts that move.
    /// </summary>
    bool IsFly = false;

    /// <summary>
    /// IsSkill is true from the start of the sweep until Skill ends it.
    /// </summary>
    bool IsSkill = false;
    /// <summary>
    /// Starts true; after each sweep it turns true again only once SkillTimer has counted down.
    /// </summary>
    bool IsSkillReady = false;
    float SkillTimer;

    /// <summary>
    /// Enters Idle with a 2 second wait, the skill ready and the mask not yet flying. target is
    /// read from PlayerControl here.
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
        IsSkillReady = true;
        IsFly = false;

        target = PlayerControl.instance.player;
    }


    /// <summary>
    /// Unlike the first form, death switches state, and that switch also reports the win.
    /// </summary>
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
        //行為狀態機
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
            // The cooldown counts only between sweeps. With SkillTimer set to 100 by Move, the
            // next sweep becomes possible after 100 seconds of enabled game time.
            if (!IsSkill && !IsSkillReady)
            {
                SkillTimer -= Time.deltaTime;
                if (SkillTimer <= 0)
                {
                    IsSkillReady = true;
                }
            }
        }
    }

    /// <summary>
    /// Same strict test as the first form. With percentage 20 and maxHealth 500 the threshold is
    /// 100, so 100 fails.
    /// </summary>
    public bool ActionModeCheck(float percentage)
    {
        float TargetValue = maxHealth * (percentage / 100);
        print("currentHealth:" + currentHealth + "  TargetValue:" + TargetValue);
        return currentHealth > maxHealth * (percentage / 100);
    }

    public bool DistanceCheck(float Dis)
    {
        return Mathf.Abs(transform.position.x - target.transform.position.x) < Dis;
    }

    /// <summary>
    /// A target to the right gives scale x -1 and faceDir 1, and a target to the left gives scale x
    /// 1 and faceDir -1. At equal x the facing is unchanged.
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

    /// <summary>
    /// Shows every glass floor in list order; an empty list shows none.
    /// NyarlathotepAnimation.TransformOver calls it when this form appears.
    /// </summary>
    public void SpwanFloor()
    {
        for (int i = 0; i < GlassFloors.Count; i++)
        {
            GlassFloors[i].Show();
        }
    }

    public override void Idle()
    {
        base.Idle();
        if (isActioning)
        {
            print("Idle");
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }

            return;
        }

        // The first decision after the wait is always the move to CenterPos. Transfer then sets
        // IsFly once the tween completes.
        if (!IsFly)
        {
            MoveToCenter();

            SwitchState(NPCState.Transfer);
            return;
        }
        LookTarget(target.transform.position);

        if (ActionModeCheck(20))
        {
            print("血量高於20");
            // The ball attack takes priority whenever its group reports ready. Otherwise pillars
            // or laser are chosen with equal chance.
            if (LightningBallEnemys.IsReady)
            {
                AttackMode = 1;
            }
            else
            {
                AttackMode = UnityEngine.Random.value >= 0.5f ? 0 : 2;
            }

            switch (AttackMode)
            {
                case 0://AB閃電柱
                    ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 04");
                    break;
                case 1://暗球
                    ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 05");
                    break;
                case 2://雷射
                    ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 06");
                    break;
            }

            Anim.SetInteger("AttackMode", AttackMode);

            // Attack_A counts down these 4 seconds before returning to Idle.
            actionTimeCounter = 4;
            SwitchState(NPCState.Attack);
        }
        else
        {
            print("血量低於20");

            // A ready skill starts with a 1 second move to CenterPos, and Move then launches the
            // sweep. Otherwise the same attack choice is made as above, without voice lines.
            if (IsSkillReady)
            {
                MoveToCenter();

                SwitchState(NPCState.Move);
            }
            else
            {
                if (LightningBallEnemys.IsReady)
                {
                    AttackMode = 1;
                }
                else
                {
                    AttackMode = UnityEngine.Random.value >= 0.5f ? 0 : 2;
                }

                Anim.SetInteger("AttackMode", AttackMode);

                actionTimeCounter = 4;
                SwitchState(NPCState.Attack);
            }
        }
    }

    public void ShootLightningPillar()
    {
        // Moves the pillar group to the boss's x while keeping the group's own y and z.
        LightningPillars.transform.position = new Vector3(transform.position.x, LightningPillars.transform.position.y, LightningPillars.transform.position.z);

        LightningPillars.Spawn();

    }


    public void ShootLightningBallEnemy()
    {
        // Invulnerability lasts from spawn until OnLightningBallEnemyDead has counted all four
        // down.
        isInvulnerable = true;
        LightningBallEnemyNum = 4;

        LightningBallEnemys.Spawn();
    }

    public void ShootLightningLaser()
    {
        m_LightningLaser.Spwan();
    }

    /// <summary>
    /// The sweep chain goes to A_Pos in 3 seconds, then B_Pos in 6 seconds, then CenterPos in 3
    /// seconds, all linear with physics off. Only the last completion clears isActioning, so Skill
    /// waits about 12 seconds.
    /// </summary>
    public void SkillMove_A()
    {
        rb2D.isKinematic = true;

        transform.DOMove(A_Pos.position, 3).SetEase(Ease.Linear).
        OnComplete(() =>
        {
            SkillMove_B();
        });
    }

    public void SkillMove_B()
    {
        rb2D.isKinematic = true;

        transform.DOMove(B_Pos.position, 6).SetEase(Ease.Linear).
        OnComplete(() =>
        {
            SkillMove_C();
        });
    }

    public void SkillMove_C()
    {
        rb2D.isKinematic = true;

        transform.DOMove(CenterPos.position, 3).SetEase(Ease.Linear).
        OnComplete(() =>
        {
            isActioning = false;
        });
    }

    /// <summary>
    /// Dispatches only when isAttack is set. A mode outside 0 to 2 leaves the state in Attack.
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

    public void Attack_A()
    {

        print("左右閃電柱");

        // Counts down the 4 seconds set in Idle, then idles for 2 seconds.
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
            return;
        }

        actionTimeCounter = 2;
        SwitchState(NPCState.Idle);
    }

    public void Attack_B()
    {
        print("平台閃電球");

        // Reasserts invulnerability each frame while the balls live. OnLightningBallEnemyDead
        // clears isActioning after the last ball dies, and the mask then idles for 1 second.
        if (isActioning)
        {
            isInvulnerable = true;
            return;
        }

        actionTimeCounter = 1;
        SwitchState(NPCState.Idle);
    }

    public void Attack_C()
    {
        print("彈射雷射");

        // Has no countdown of its own: it waits for isActioning to be cleared, then idles for 2
        // seconds.
        if (isActioning) return;

        actionTimeCounter = 2;
        SwitchState(NPCState.Idle);
    }


    public override void Dead()
    {
        print("死亡");
        // Hands the body back to physics and stops all state logic.
        rb2D.isKinematic = false;
        isEnable = false;


    }

    /// <summary>
    /// Runs a 1 second linear tween with physics off. Completion clears isActioning, which Transfer
    /// and Move wait for.
    /// </summary>
    public void MoveToCenter()
    {
        rb2D.isKinematic = true;

        transform.DOMove(CenterPos.position, 1).SetEase(Ease.Linear).
        OnComplete(() =>
        {
            isActioning = false;
        });
    }

    public override void Move()
    {
        // Runs once the center move ends: it starts the 100 second cooldown, marks the sweep in
        // progress and enters Skill.
        if (!isActioning)
        {
            SkillTimer = 100;
            IsSkill = true;
            IsSkillReady = false;

            LookTarget(target.transform.position);

            SwitchState(NPCState.Skill);
        }
    }

    public override void Transfer()
    {
        // Marks the mask as flying once the first center move completes, so later Idle passes
        // choose attacks.
        if (!isActioning)
        {
            IsFly = true;
            SwitchState(NPCState.Idle);
        }
    }

    public override void Skill()
    {
        // After the sweep's final tween clears isActioning, hands the body back to physics, ends
        // the sweep so the cooldown can run, and idles for 5 seconds.
        if (!isActioning)
        {
            rb2D.isKinematic = false;
            actionTimeCounter = 5;
            IsSkill = false;
            SwitchState(NPCState.Idle);
        }
    }

    /// <summary>
    /// After spawn the count is 4, and the fourth call brings it to 0. That call lifts
    /// invulnerability, ends Attack_B's wait and marks the group as no longer spawned. Any later
    /// call goes below 0 and repeats the same clearing.
    /// </summary>
    public void OnLightningBallEnemyDead()
    {
        LightningBallEnemyNum--;
        if (LightningBallEnemyNum <= 0)
        {
            isInvulnerable = false;
            isActioning = false;
            LightningBallEnemys.IsSpawn = false;
        }
    }

    public override void Weak()
    {
        print("Weak");
        base.Weak();

        // The countdown advances only while grounded. When it ends, the mask goes to Idle with 1
        // second to wait.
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

    public override void StopAction()
    {
        base.StopAction();
    }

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
                // Entering Dead reports the win before the state change completes. Skill and Weak
                // entries play their own voice lines.
                GameManager.instance.Win();
                ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 09");
                break;
            case NPCState.Idle:
                newState = idleState;
                break;
            case NPCState.Move:
                newState = moveState;
                break;
            case NPCState.Skill:
                newState = skillState;
                ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 07");
                break;
            case NPCState.Transfer:
                newState = transferState;
                break;
            case NPCState.Weak:
                newState = weakState;
                ZalveTor.AudioManager.instance.PlaySE("Boss_5_battle voice 08");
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
