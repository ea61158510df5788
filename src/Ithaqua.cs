/*
 * Boss enemy driven by a state machine: Update and FixedUpdate forward to the current state, which
 * calls back into Idle, Attack, Skill, Weak, Transfer or Dead. Idle waits out a countdown and then
 * picks one of four random attacks. Below half health it alternates attacks with a skill that
 * moves the boss to the center and summons clones. Clones report deaths through KillClone, and
 * once the last is gone the boss turns weak for a while before returning to Idle. isActioning and
 * actionTimeCounter gate every transition, and animation events trigger the dash, thrust, dodge
 * and jump.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ZalveTor;


public class Ithaqua : EnemyUnit
{
    /// <summary>
    /// Chosen attack, 0 to 3. It is sent to the animator and read by SwitchState to pick a voice
    /// line.
    /// </summary>
    [HeaderAttribute("攻擊模式")]
    [Foldout("狀態機", false)]
    [SerializeField] int AttackMode;

    [Foldout("戰鬥用元件", false)]
    [SerializeField] Transform Launcher;
    [Foldout("戰鬥用元件", false)]
    [SerializeField] GameObject Summon_Obj;
    /// <summary>
    /// SpwanClone uses up to six of these clones and up to ten entries of SpwanPos_List.
    /// </summary>
    [SerializeField] List<IthaquaClone> IthaquaClones;
    /// <summary>
    /// The boss moves to this point for the skill. Its active state also works as a one-shot flag,
    /// so the move starts only once per skill.
    /// </summary>
    [SerializeField] Transform CenterPos;
    [SerializeField] List<Transform> SpwanPos_List;
    public int CloneIndex;

    public TrailRenderer trailRenderer;
    [SerializeField] GameObject AttackArea;

    #region 狀態機AI
    IdleState idleState;
    AttackState attackState;
    SkillState skillState;
    WeakState weakState;
    DeadState deadState;
    TransferState transferState;

    /// <summary>
    /// Below half health this toggles so that attacks and the clone skill alternate.
    /// </summary>
    bool IsSkill;
    /// <summary>
    /// Starts in Idle with a 2 s wait before the first decision. PlayerControl.instance must
    /// already exist here, because the target is read from it.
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

        isActioning = true;
        actionTimeCounter = 2f;

        AttackMode = 0;
        IsSkill = false;

        OnDie.AddListener(EnterDead);
        target = PlayerControl.instance.player;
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

    /// <summary>
    /// True only while current health is strictly above the given percentage of max health. For
    /// example, with maxHealth 200 and a percentage of 50 the threshold is 100, so health of
    /// exactly 100 gives false.
    /// </summary>
    public bool ActionModeCheck(float percentage)
    {
        float TargetValue = (maxHealth * (percentage / 100));
        Debug.print("currentHealth:" + currentHealth.ToString() + "  TargetValue:" + TargetValue.ToString());
        return currentHealth > (maxHealth * (percentage / 100));
    }

    public bool DistanceCheck()
    {
        return Mathf.Abs(transform.position.x - target.transform.position.x) < 2.5f;
    }

    #region  各種行為
    public override void Idle()
    {
        base.Idle();

        // While isActioning is set, the counter runs down and the hit area stays off. Once the
        // counter reaches zero, the next call makes a decision.
        if (isActioning == true)
        {
            actionTimeCounter -= Time.deltaTime;
            AttackArea.SetActive(false);
            if (actionTimeCounter <= 0)
                isActioning = false;
        }
        else
        {
            LookTarget(target.transform.position);

            // Re-arms the one-shot flag that Skill uses to start the move to the center.
            CenterPos.gameObject.SetActive(true);
            
            if (ActionModeCheck(50))
            {
                Debug.print("高於50 %");
                // The int overload of Random.Range excludes the upper bound, so AttackMode ends up
                // between 0 and 3.
                AttackMode = UnityEngine.Random.Range(0, 4);
                Anim.SetInteger("AttackMode", AttackMode);
                SwitchState(NPCState.Attack);
            }
            else
            {
                // If IsSkill is set, the last action was an attack, so the skill runs now and the
                // flag is cleared. Otherwise the boss attacks and sets the flag.
                if (IsSkill)
                {
                    SwitchState(NPCState.Skill);
                    IsSkill = false;
                }
                else
                {
                    AttackMode = UnityEngine.Random.Range(0, 4);
                    Anim.SetInteger("AttackMode", AttackMode);
                    SwitchState(NPCState.Attack);
                    IsSkill = true;
                }
            }
        }
    }

    /// <summary>
    /// After LookTarget, the impulse pushes opposite faceDir with doubled horizontal strength plus
    /// an upward part, all scaled by rushForce.
    /// </summary>
    public void Dodge()
    {
        LookTarget(target.transform.position);
        rb2D.AddForce(new Vector3(-faceDir * 2, 0.85f, 0) * rushForce, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Takes a pooled arrow at the launcher and aims it at 90 or -90 degrees, depending on which
    /// side of the boss the target stands.
    /// </summary>
    public void Shoot()
    {
        Arrow arrow = ArrowPool.instance.GetObj();
        arrow.transform.position = Launcher.position;
        arrow.gameObject.SetActive(true);
        if (transform.position.x > target.transform.position.x)
            arrow.Init(90);
        else
            arrow.Init(-90);
    }

    /// <summary>
    /// Dashes forward with an impulse, invulnerable and with the trail and hit area shown. A 0.1 s
    /// tween calls Rushing on every update and RushOver on completion.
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

    public override void Rushing()
    {
        if (isRush)
        {
            float CurVelociy = rb2D.velocity.x;
            // Lerp(0, v, rushTimer) equals v times rushTimer, so each update cuts speed to about a
            // tenth. For example, 20 becomes 2, then about 0.2, then drops below 0.1 and ends the
            // dash early.
            CurVelociy = Mathf.Lerp(0, CurVelociy, rushTimer);
            rushTimer -= Time.deltaTime * 0.25f;
            rb2D.velocity = new Vector2(CurVelociy, rb2D.velocity.y);
            if (Mathf.Abs(rb2D.velocity.x) < 0.1f)
            {
                // Ending here and killing the tween stops the tween before its OnComplete would
                // call RushOver a second time.
                RushOver();
                rush_Tweener.Kill();
                Debug.print("提早結束");
            }
        }
    }

    public override void RushOver()
    {
        base.RushOver();
        isRush = false;
        AttackArea.SetActive(false);
        trailRenderer.enabled = false;
        isInvulnerable = false;
        Debug.print("完整結束");
    }



    /// <summary>
    /// A longer dash with a fixed impulse of 20 and a 1 s tween. At the end, ThrusOver zeroes
    /// horizontal speed and clears isActioning, which lets the waiting attack return to Idle.
    /// </summary>
    public void Thrust()
    {
        isRush = true;
        trailRenderer.enabled = true;
        isInvulnerable = true;
        AttackArea.SetActive(true);
        rb2D.AddForce(new Vector3(faceDir, 0, 0) * 20f, ForceMode2D.Impulse);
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
            // rushTimer starts at 1 and drops by a quarter of each frame time. At 60 fps the speed
            // factors run about 1, 0.996, 0.992 and so on, compounding slowly.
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
        AttackArea.SetActive(false);
        isRush = false;
        trailRenderer.enabled = false;
        isInvulnerable = false;
        rb2D.velocity = new Vector2(0, rb2D.velocity.y);
        Debug.print("完整結束");
        isActioning = false;
    }

    /// <summary>
    /// Dispatches on AttackMode only while isAttack holds after base.Attack. Values outside 0 to 3
    /// do nothing.
    /// </summary>
    public override void Attack()
    {
        base.Attack();
        Debug.print("AttackMode:"+AttackMode.ToString());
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
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Each attack waits until isActioning has been cleared, then sets a 1 s wait and returns to
    /// Idle.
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

    public void Attack_C()
    {
        Debug.print("C");
        if (isActioning == false)
        {
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
        }
    }

    /// <summary>
    /// Sets velocity directly. The horizontal part is 0.8 of the gap to the target, and the
    /// vertical part is the gap's size, raised to at least 10 by the clamp. A gap of 4 gives (3.2,
    /// 10), and a gap of -15 gives (-12, 15).
    /// </summary>
    public void JumpToTargetPosition()
    {
        float dir = (target.transform.position.x - transform.position.x)*0.8f;
        jumpForce = Mathf.Abs(transform.position.x - target.transform.position.x);
        jumpForce = Mathf.Clamp(jumpForce, 10, jumpForce);
        Debug.print("jumpForce:" + jumpForce.ToString());
        Vector2 JupmVelo = new Vector2(dir, jumpForce);
        rb2D.velocity = JupmVelo;
    }

    public void Attack_D()
    {
        Debug.print("C");
        if (isActioning == false)
        {
            // Unlike the other attacks, this one fires an arrow the moment the wait has ended.
            Shoot();
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
        }
    }

    /// <summary>
    /// While isActioning is set, the first call with CenterPos active starts the move to the
    /// center, and later calls do nothing. Once KillClone clears isActioning, the boss enters Weak
    /// for 6 s with physics and its hit area reset.
    /// </summary>
    public override void Skill()
    {
        Debug.print("招喚分身");

        if (isActioning)
        {
            if (CenterPos.gameObject.activeSelf)
            {
                CenterPos.gameObject.SetActive(false);
                MoveToCenter();
            }
        }
        else
        {
            actionTimeCounter = 6f;
            SwitchState(NPCState.Weak);
            rb2D.isKinematic = false;
            AttackArea.SetActive(false);
        }
    }

    public void MoveToCenter()
    {
        // Making the body kinematic keeps gravity and collisions from fighting the 1 s DOMove.
        // Clones spawn when the move completes.
        rb2D.isKinematic = true;
        transform.DOMove(CenterPos.position, 1f,false).OnComplete
            (() => {
                SpwanClone();
            });
    }

    public void SpwanClone()
    {
        // Above 20% health, 4 clones spawn at positions 0 to 3. At or below 20%, 6 spawn at
        // positions 4 to 9. Either way they are taken from the start of IthaquaClones.
        CloneIndex = ActionModeCheck(20) ? 4 : 6;
        int tempindex = ActionModeCheck(20) ? 0 : 4;
        Anim.SetBool("IsSpawn", true);
        Debug.print("招喚"+CloneIndex.ToString()+"個分身");
        for (int i = 0; i < CloneIndex; i++)
        {
            int TempIndex = tempindex + i;
            Debug.print("TempIndex:" + TempIndex.ToString());
            IthaquaClones[i].Spawn(SpwanPos_List[TempIndex].position);
        }
    }

    /// <summary>
    /// Each dying clone calls this. When the count reaches zero, it ends the spawn animation and
    /// clears isActioning, which lets Skill move on to Weak.
    /// </summary>
    public void KillClone()
    {
        CloneIndex--;
        if (CloneIndex <= 0)
        {
            Anim.SetBool("IsSpawn", false);
            isActioning = false;
        }
    }

    public override void Transfer()
    {
        if (isActioning == false)
        {
            actionTimeCounter = 2f;
            SwitchState(NPCState.Idle);
        }
    }

    public override void Weak()
    {
        Debug.print("Weak");
        base.Weak();
        if (isActioning == true)
        {
            // The weak timer runs only while the boss is grounded. Afterward it returns to Idle
            // with a 1 s wait and activates the summoned object.
            if (physicsCheck.IsGround)
            {
                actionTimeCounter -= Time.deltaTime;
                if (actionTimeCounter <= 0)
                    isActioning = false;
            }
        }
        else
        {
            actionTimeCounter = 1f;
            SwitchState(NPCState.Idle);
            SummonSnowball();
        }
    }

    public override void Dead()
    {
        base.Dead();
        // Deactivates the summoned object, and clearing isEnable stops Update and FixedUpdate from
        // driving states.
        UnSummonSnowball();
        isActioning = false;
        isEnable = false;
    }

    public void SummonSnowball()
    {
        Summon_Obj.SetActive(true);
    }

    public void UnSummonSnowball()
    {
        Summon_Obj.SetActive(false);
    }
    #endregion



    public override void StopAction()
    {
        base.StopAction();
    }

    #region 狀態機

    /// <summary>
    /// Maps the enum to the cached state and plays a voice line for attack, weak and dead. Dead
    /// also reports the win to GameManager. The old state's OnExit runs before the new state's
    /// OnEnter.
    /// </summary>
    public override void SwitchState(NPCState state)
    {
        BaseState nextState = null;
        switch (state)
        {
            case NPCState.Attack:
                nextState = attackState;
                if (AttackMode == 0)
                {
                    AudioManager.instance.PlaySE("Boss_2_battle voice 01");
                }
                else if (AttackMode == 1)
                {
                    AudioManager.instance.PlaySE("Boss_2_battle voice 02");
                }
                else if (AttackMode == 2)
                {
                    AudioManager.instance.PlaySE("Boss_2_battle voice 03");
                }
                else if (AttackMode == 3)
                {
                    AudioManager.instance.PlaySE("Boss_2_battle voice 04");
                }
                break;
            case NPCState.Dead:
                nextState = deadState;
                GameManager.instance.Win();
                AudioManager.instance.PlaySE("Boss_2_battle voice 06");
                break;
            case NPCState.Idle:
                nextState = idleState;
                break;
            case NPCState.Skill:
                nextState = skillState;
                break;
            case NPCState.Transfer:
                nextState = transferState;
                break;
            case NPCState.Weak:
                nextState = weakState;
                AudioManager.instance.PlaySE("Boss_2_battle voice 05");
                break;
            default:
                break;
        }
        curState.OnExit();
        curState = nextState;
        curState.OnEnter(this);
    }
    #endregion






    public override void Hurt(Attack Attacker)
    {
        // After base applies the damage, the health bar tweens to the new value over 0.5 s. The
        // int overload below does the same.
        base.Hurt(Attacker);
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth,maxHealth,0.5f);
    }

    public override void Hurt(int Damage)
    {
        base.Hurt(Damage);
        GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }
}
