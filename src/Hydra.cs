/*
 * Runs a boss whose behaviour depends on health. Above half health it cycles through Idle, one of
 * two randomly picked attacks, and a Transfer to a battle point near the player. At or below half
 * health, Transfer instead moves it to a fixed skill point and runs Skill, then Weak, then Idle.
 * Most phases wait on the shared actionTimeCounter while isActioning is true and switch state once
 * isActioning becomes false. HydraAnimation's methods also set isActioning and trigger Summon,
 * UnSummon and SpawnSkill, so phase timing also depends on the animator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using NaughtyAttributes;
using ZalveTor;

public class Hydra : EnemyUnit
{

    [Foldout("狀態機")][Header("攻擊模式")][SerializeField] private int AttackMode;

    [Foldout("戰鬥用元件")][SerializeField] private Transform Launcher;
    [Foldout("戰鬥用元件")][SerializeField] private GameObject Summon_Obj;
    [Foldout("戰鬥用元件")][SerializeField] private GameObject Skill_Obj;

    [Foldout("戰鬥座標點")][SerializeField] private Transform Skill_Pos;
    [Foldout("戰鬥座標點")][SerializeField] private List<Transform> BattlePos_List;


    
    private IdleState idleState;
    private AttackState attackState;
    private SkillState skillState;
    private TransferState transferState;
    private WeakState weakState;
    private DeadState deadState;

    /// <summary>
    /// Shot timing: with a 0.75-second cooldown and 5 shots, attack mode 0 fires for about 3.75
    /// seconds.
    /// </summary>
    private float ShootTimer;
    float ShootCD = 0.75f;
    private int ShootIndex;
    int ShootMaxIndex = 5;

    #region Unity Function
    public void Awake()
    {
        idleState = new IdleState();
        attackState = new AttackState();
        skillState = new SkillState();
        transferState = new TransferState();
        weakState = new WeakState();
        deadState = new DeadState();

        // The first state is entered directly rather than through SwitchState, because SwitchState
        // needs a current state to exit.
        curState = idleState;
        curState.OnEnter(this);
        isActioning = true;
        actionTimeCounter = 1.0f;

        OnDie.AddListener(EnterDead);
        // Relies on PlayerControl.instance already being set when this Awake runs.
        target = PlayerControl.instance.player;
    }
    public void EnterDead()
    {
        SwitchState(NPCState.Dead);
    }
    public void Update()
    {
        // This runs every frame, even while isEnable is false, so the ground flag in the animator
        // stays current.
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
    #endregion
    #region Main
    public override void Idle()
    {
        base.Idle();
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0f)
            {
                isActioning = false;
                return;
            }
        }
        else
        {
            
            if (ActionModeCheck())
            {
                
                // The integer overload excludes the max, so AttackMode is 0 or 1. Mode 0 resets
                // the shot counters, and mode 1 gives Attack_B a 10-second countdown.
                AttackMode = Random.Range(0, 2);
                switch (AttackMode)
                {
                    case 0:
                        ShootIndex = 0;
                        ShootTimer = 0;
                        break;
                    case 1:
                        actionTimeCounter = 10f;
                        break;
                }
                SwitchState(NPCState.Attack);
            }
            else
            {
                SwitchState(NPCState.Transfer);
            }
        }
    }

    /// <summary>
    /// Health must be strictly above half. With maxHealth 100, health 51 returns true and health 50
    /// returns false.
    /// </summary>
    public bool ActionModeCheck()
    {
        if (currentHealth > maxHealth / 2f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void Attack()
    {        
        base.Attack();
        // isAttack comes from the base class; the chosen attack pattern only advances while it is
        // true.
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
            }
        }
    }

    public void Attack_A()
    {        
        if (isActioning)
        {
            Anim.SetBool("AttackMode_A", true);

            if (ShootIndex < ShootMaxIndex)
            {
                ShootTimer += Time.deltaTime;
                // The timer is reset to zero rather than reduced by the cooldown, so each frame's
                // overshoot is dropped.
                if (ShootTimer >= ShootCD)
                {
                    Shoot();
                    ShootTimer = 0f;
                    ShootIndex++;
                }
            }
            else
            {
                isActioning = false;
            }

        }
        else
        {
            Anim.SetBool("AttackMode_A", false);
            SwitchState(NPCState.Transfer);
        }
    }

    public void Attack_B()
    {
        if (isActioning)
        {
            Anim.SetBool("AttackMode_B", true);
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0f)
            {
                isActioning = false;
                return;
            }
        }
        else
        {
            Anim.SetBool("AttackMode_B", false);
            // The summoned trap is removed when this attack ends, before relocating.
            UnSummon();
            SwitchState(NPCState.Transfer);
        }
    }

    public override void Skill()
    {
        base.Skill();
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
                return;
            }
        }
        else
        {
            // The 5 seconds set here become the length of the Weak phase.
            actionTimeCounter = 5f;
            // The body was made kinematic in Transfer; turning that off here lets physics move the
            // boss again during Weak.
            rb2D.isKinematic = false;
            SwitchState(NPCState.Weak);
        }
        
        
    }

    public void SpawnSkill()
    {
        Skill_Obj.SetActive(true);
        Skill_Obj.GetComponent<SkillGroup>().Init(faceDir,transform.position.x);
    }

    public override void Weak()
    {
        base.Weak();
        if (isActioning)
        {
            actionTimeCounter -= Time.deltaTime;
            if (actionTimeCounter <= 0)
            {
                isActioning = false;
                return;
            }
        }
        else
        {
            // A 1-second countdown is set for the following Idle phase.
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
        }
        
    }

    /// <summary>
    /// Always makes the body kinematic, so the teleport is not fought by physics.
    /// </summary>
    public override void Transfer()
    {
        rb2D.isKinematic = true;
        if (!ActionModeCheck())
        {
            transform.position = Skill_Pos.position;
            LookTarget(target.transform.position);
            actionTimeCounter = 5;
            SwitchState(NPCState.Skill);
        }
        else
        {
            float compare = 999;
            int index = -1;
            List<Transform> remainBattlePos = new List<Transform>();
            for(int i = 0; i< BattlePos_List.Count; i++)
            {
                remainBattlePos.Add(BattlePos_List[i]);
            }
            // Finds the battle point nearest the target. For example, with points 2, 5 and 8 units
            // away, the 2-unit point is removed and the boss lands on one of the other two at
            // random. BattlePos_List therefore needs at least two entries.
            for (int i = 0; i < remainBattlePos.Count; i++)
            {
                float distance = Vector3.Distance(remainBattlePos[i].position, target.transform.position);
                if (compare > distance)
                {
                    index = i;
                    compare = distance;
                }
            }
            remainBattlePos.RemoveAt(index);
            int newIndex = Random.Range(0, remainBattlePos.Count);
            transform.position = remainBattlePos[newIndex].position;
            LookTarget(target.transform.position);
            actionTimeCounter = 1;
            SwitchState(NPCState.Idle);
        }
        
    }


    public void Shoot()
    {
        // A bullet is taken from BulletPool, placed at the launcher, activated, and then given the
        // target's transform.
        var Obj = BulletPool.instance.GetObj();
        Obj.transform.position = Launcher.position;
        Obj.gameObject.SetActive(true);
        Obj.Init(target.transform);
        AudioManager.instance.PlaySE("2.ATK_0");
    }

    public override void Summon()
    {
        Summon_Obj.SetActive(true);
        // The trap is initialised with the boss's facing and x position.
        Summon_Obj.GetComponent<Trap>().Init(faceDir,transform.position.x);
        AudioManager.instance.PlaySE("2.ATK_1");
    }

    public override void UnSummon()
    {
        Summon_Obj.SetActive(false);
    }

    public override void StopAction()
    {
        // Also removes any active summon, so stopping mid-attack leaves no trap behind.
        base.StopAction();
        UnSummon();
    }

    public override void SwitchState(NPCState state)
    {
        BaseState newState = state switch
        {
            NPCState.Attack => attackState,            
            NPCState.Dead => deadState,
            NPCState.Idle => idleState,            
            NPCState.Skill => skillState,
            NPCState.Transfer => transferState,
            NPCState.Weak => weakState,
            _ => null
        };
        // Win is called before the state changes, so it fires as soon as Dead is requested.
        if(state == NPCState.Dead)
        {
            GameManager.instance.Win();
        }
        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }
    #endregion

    public override void Hurt(Attack Attacker)
    {
        base.Hurt(Attacker);
        // The health bar tweens to the new value over 0.5 seconds after the base class has applied
        // the damage.
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }

    public override void Hurt(int Damage)
    {
        base.Hurt(Damage);
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }
}
