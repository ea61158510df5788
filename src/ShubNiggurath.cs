/*
 * Boss enemy run by state objects that call back into its Idle, Attack, Transfer and Weak methods.
 * Idle waits out actionTimeCounter while isActioning is set, then picks the next action from
 * health and AttackMode. Above half health, ground summons alternate with a ground laser aimed
 * from the first active tower, and the boss teleports to a tower when none is active. At or below
 * half health, air summons alternate with a circle laser. Each attack holds until isActioning is
 * cleared, then sets the next pause and returns to Idle.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using System;
using DG.Tweening;

public class ShubNiggurath : EnemyUnit
{
    //狀態
    private IdleState idleState;
    /// <summary>
    /// Each state object is created once in Awake and reused on every switch.
    /// </summary>
    private AttackState attackState;
    private SkillState skillState;
    public WeakState weakState;
    private DeadState deadState;
    private TransferState transferState;

    //拖影
    public TrailRenderer trailRenderer;

    /// <summary>
    /// Enters Idle with a 2-second pause, so the first decision comes 2 seconds in; with AttackMode
    /// -1 at full health, that decision is a ground summon.
    /// </summary>
    public void Awake()
    {
        idleState = new IdleState();
        attackState = new AttackState();
        skillState = new SkillState();
        weakState = new WeakState();
        transferState = new TransferState();
        deadState = new DeadState();

        curState = idleState;
        curState.OnEnter(this);

        //初始化CD
        isActioning = true;
        actionTimeCounter = 2f;

        AttackMode = -1;

        // Death goes through SwitchState so that the Dead case's win call and voice run.
        OnDie.AddListener(EnterDead);

        // Reads the player from the PlayerControl singleton, which must already be set up when
        // this Awake runs.
        target = PlayerControl.instance.player;
    }
    public void EnterDead()
    {
        SwitchState(NPCState.Dead);
    }
    /// <summary>
    /// Re-runs the current state's OnEnter so its flags and animator bool are raised again; on the
    /// first enable this repeats the OnEnter done in Awake.
    /// </summary>
    public void OnEnable()
    {
        curState.OnEnter(this);
    }
    // Update is called once per frame
    public void Update()
    {
        // The grounded flag goes to the animator every frame, even after isEnable is cleared.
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
    
    //檢測
    public bool ActionModeCheck(float percentage)
    {
        // True while health is strictly above the given percent of max: with max 200 and 50, the
        // line is 100, so 101 gives true and 100 gives false.
        float TargetValue = maxHealth * (percentage / 100);
        print("currentHealth:" + currentHealth.ToString() + "  TargetValue:" + TargetValue.ToString());
        if (currentHealth > (maxHealth * (percentage / 100))) {
            return true;
        }
        else return false;
    }
    public bool DistanceCheck()
    {
        // Compares horizontal distance only.
        if (Mathf.Abs(transform.position.x - target.transform.position.x) < 2.5f) return true;
        else return false;
    }
    //動作
    public override void LookTarget(Vector3 Pos)
    {
        // A negative value means the target is to the right, giving scale x -1 and faceDir 1;
        // equal x leaves the facing as it was.
        float DistanceX = transform.position.x - Pos.x;
        if (DistanceX < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceDir = 1;
        }
        else if (DistanceX > 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceDir = -1;
        }
    }

    /// <summary>
    /// AttackMode records the last action: -1 none yet, 0 ground summon, 1 air summon, 2 ground
    /// laser, 3 circle laser. Idle reads it to pick the next action, and Attack dispatches on it.
    /// </summary>
    [Header("攻擊模式")]
    //狀態接口
    [Foldout("狀態機", false)]
    [SerializeField]int AttackMode;
    //攻擊接口
    [Foldout("戰鬥用元件", false)]
    [SerializeField] private Transform Launcher;
    [Foldout("戰鬥用元件", false)]
    [SerializeField] private GameObject Summon_Obj;
    [SerializeField] private AirBreastSummon AirBreasts;
    [SerializeField] private LandBreastSummon LandBreasts;
    [SerializeField] private Transform CenterPos;
    [SerializeField] private Transform A_Pos;
    [SerializeField] private Transform B_Pos;
    [SerializeField] private GameObject AttackArea;
    /// <summary>
    /// Order matters: the index of the first active tower picks the ground laser's sweep direction.
    /// </summary>
    [SerializeField] private List<BreastTower> breastTowers;

    //雷射
    [SerializeField] private Laser m_Laser;
    [SerializeField] private Transform LaserTarget;

    public override void Idle()
    {
        base.Idle();
        if (isActioning)
        {
            // The pause runs down only while isActioning is set; IdleState's OnEnter sets it on
            // each entry.
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
            }
        }
        else
        {
            // Above half health, mode 0 after a summon leads to the laser, and mode 2 after the
            // laser falls to the else branch and summons again.
            if (ActionModeCheck(50f))
            {
                if (AttackMode == 0)
                {
                    bool Find = false;
                    int TowerIndex = 0;
                    for (int i = 0; i < breastTowers.Count; i++)
                    {
                        if (breastTowers[i].gameObject.activeSelf)
                        {
                            Find = true;
                            TowerIndex = i;
                            break;
                        }
                    }
                    if (Find)
                    {
                        ShootLaser_A(TowerIndex);
                        ZalveTor.AudioManager.instance.PlaySE("Boss_3_battle voice 02");
                    }
                    else
                    {
                        // With no tower active, the boss turns invulnerable and teleports;
                        // entering Weak is where this code clears the invulnerability.
                        isInvulnerable = true;
                        SwitchState(NPCState.Transfer);
                    }
                }
                else
                {
                    AttackMode = 0;
                    Anim.SetBool("IsLaser", false);
                    SwitchState(NPCState.Attack);
                    ZalveTor.AudioManager.instance.PlaySE("Boss_3_battle voice 01");
                }
            }
            else if (AttackMode == 3)
            {
                // At or below half health, a finished circle laser (mode 3) is followed by an air
                // summon.
                AttackMode = 1;
                Anim.SetBool("IsLaser", false);
                SwitchState(NPCState.Attack);
            }
            else if (AttackMode == 1)
            {
                // After an air summon, the circle laser turns toward the player: -1 when the boss
                // is to the player's right.
                int Dir = transform.position.x > target.transform.position.x ? -1 : 1;
                ShootLaser_B(Dir);
            }
            else
            {
                // Any other mode, such as the first decision below half health, starts with an air
                // summon.
                AttackMode = 1;
                Anim.SetBool("IsLaser", false);
                SwitchState(NPCState.Attack);
                ZalveTor.AudioManager.instance.PlaySE("Boss_3_battle voice 01");
            }
        }
    }
    
    /// <summary>
    /// 地面
    /// </summary>
    /// <param name="TowerIndex"></param>
    public void ShootLaser_A(int TowerIndex)
    {
        // Faces the player and puts the laser and its aim target at the launcher before Attack
        // starts; index 0 sweeps from A_Pos to B_Pos, and index 1 sweeps the other way.
        LookTarget(target.transform.position);

        AttackMode = 2;

        m_Laser.transform.position = Launcher.position;
        LaserTarget.transform.position = Launcher.position;
        switch (TowerIndex)
        {
            case 0:
                m_Laser.LaserReady(A_Pos, B_Pos);
                break;
            case 1:
                m_Laser.LaserReady(B_Pos, A_Pos);
                break;
        }
        Anim.SetBool("IsLaser", true);
        SwitchState(NPCState.Attack);
    }
    /// <summary>
    /// 空中
    /// </summary>
    /// <param name="Dir"></param>
    public void ShootLaser_B(int Dir)
    {
        // Clears IsFly, which MoveToCenter raises, because this also runs at the end of that
        // flight.
        Anim.SetBool("IsFly", false);
        LookTarget(target.transform.position);
        AttackMode = 3;

        m_Laser.transform.position = Launcher.position;
        LaserTarget.transform.position = Launcher.position;

        // Callers pass only -1 or 1, and both cases hand it on unchanged.
        switch (Dir)
        {
            case -1:
                m_Laser.CircleLaserReady(Dir);
                break;
            case 1:
                m_Laser.CircleLaserReady(Dir);
                break;
        }
        Anim.SetBool("IsLaser", true);
        SwitchState(NPCState.Attack);
    }

    public override void Attack()
    {
        base.Attack();
        print("AttackMode:" + AttackMode.ToString());
        // Dispatch runs only while isAttack is set; AttackState sets it on entry and clears it on
        // exit.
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
                case 3:
                    Attack_D();
                    break;
            }
        }
    }
    public void Attack_A()
    {
        print("招喚地面小怪");
        // Calls Summon on every tick until the action ends, then pauses 5 seconds in Idle.
        if (isActioning)
        {
            LandBreasts.Summon();
        }
        else
        {
            actionTimeCounter = 5f;
            SwitchState(NPCState.Idle);
        }
    }
    public void Attack_B()
    {
        print("招喚空中小怪");
        // The air summon runs while the action lasts. Afterwards the boss flies to the center only
        // if it is at least 0.5 units away and no tower is active.
        if (isActioning)
        {
            AirBreasts.Summon();
        }
        else
        {
            if (Vector2.Distance(transform.position, CenterPos.transform.position)<0.5f)
            {
                print("在中心點");

            }
            else
            {
                print("不再中心點");
                bool Find=false;
                for (int i = 0; i < breastTowers.Count; i++)
                {
                    if (breastTowers[i].gameObject.activeSelf)
                    {
                        Find = true;
                        break;
                    }
                }
                if (!Find)
                {
                    // The flight ends in ShootLaser_B, which switches from Idle into Attack on its
                    // own, without waiting for the pause set below.
                    MoveToCenter();
                }
                
            }
            actionTimeCounter = 2f;
            SwitchState(NPCState.Idle);
        }
    }
    public void Attack_C()
    {
        print("C");
        // The ground laser just waits for the action to end, then lowers IsLaser and pauses 1
        // second.
        if (!isActioning)
        {
            Anim.SetBool("IsLaser", false);
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
            print("雷射結束");
        }
    }
    public void Attack_D()
    {
        print("D");
        // The circle laser ends the same way.
        if (!isActioning)
        {
            Anim.SetBool("IsLaser", false);
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
            print("雷射結束");
        }
    }
    public override void Dead()
    {
        print("死亡");
        // Physics takes over the body again, and clearing isEnable stops both ticks, so this runs
        // once; any tween still running on the transform, such as the flight to center, is
        // stopped.
        rb2D.isKinematic = false;
        isEnable = false;
        transform.DOKill();
    }
    public void MoveToCenter()
    {
        // Kinematic, so gravity and forces don't act during the 1-second tween; Dir is fixed when
        // the flight starts, not when it lands.
        rb2D.isKinematic = true;
        int Dir = transform.position.x> target.transform.position.x? -1:1;
        Anim.SetBool("IsFly", true);
        transform.DOMove(CenterPos.position, 1f).OnComplete(()=> { ShootLaser_B(Dir); });
    }

    public override void Transfer()
    {
        if (isActioning)
        {
            isInvulnerable = true;
        }
        else
        {
            // The tower list must hold at least one tower. Range's integer upper bound is
            // exclusive, so any index may be drawn; the boss moves onto that tower, spawns it and
            // pauses 6 seconds.
            int Index = UnityEngine.Random.Range(0, breastTowers.Count);
            transform.position = breastTowers[Index].transform.position;
            breastTowers[Index].Spawn();
            actionTimeCounter = 6f;
            SwitchState(NPCState.Idle);
        }
    }


    public override void Weak()
    {
        print("Weak");
        base.Weak();

        if (isActioning)
        {
            // The weak timer runs only while grounded, so a boss still in the air stays weak;
            // after it runs out, the boss pauses 1 second in Idle.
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
    //停止攻擊
    public override void StopAction()
    {
        // After the base stop, removes both summon groups and hides the laser.
        base.StopAction();
        AirBreasts.Clean();
        LandBreasts.Clean();
        m_Laser.gameObject.SetActive(false);
    }
    public override void SwitchState(NPCState state)
    {
        // Callers must pass one of the six states listed here.
        BaseState newState = null;
        switch (state)
        {
            case NPCState.Attack:
                newState = attackState;
                break;
            case NPCState.Dead:
                newState = deadState;
                // The win call and the voice happen when Dead is chosen, before the old state's
                // OnExit runs.
                GameManager.instance.Win();
                ZalveTor.AudioManager.instance.PlaySE("Boss_3_battle voice 04");
                break;
            case NPCState.Idle:
                newState = idleState;
                break;
            case NPCState.Skill:
                newState = skillState;
                break;
            
            case NPCState.Transfer:
                newState = transferState;
                ZalveTor.AudioManager.instance.PlaySE("BOSS_3_Transfer");
                break;
            case NPCState.Weak:
                newState = weakState;
                // Weak ends the invulnerability set before the tower-less teleport.
                isInvulnerable = false;
                ZalveTor.AudioManager.instance.PlaySE("Boss_3_battle voice 03");
                break;
        }
        // The old state exits before the new one enters, so when both use the same animator bool,
        // the new state leaves it raised.
        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }
    public override void Hurt(Attack Attacker)
    {
        base.Hurt(Attacker);
        // After the base applies the hit, the boss bar tweens to the new ratio over 0.5 seconds.
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, .5f);
    }
    public override void Hurt(int Damage)
    {
        base.Hurt(Damage);
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, .5f);
    }
}
