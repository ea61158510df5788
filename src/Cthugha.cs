/*
 * Drives a fire boss through a set of reusable state objects. Update and FixedUpdate forward each
 * frame to the current state while isEnable is set. The overridden handlers share the isActioning
 * flag and actionTimeCounter: a handler waits or counts down while isActioning is set, then calls
 * SwitchState to pick the next state. Above half health the boss chooses between three close
 * attacks and Move. At or below half health it tweens to CenterPos, then alternates fireball
 * attacks with a Skill-then-Weak phase. CthughaAnimation and Sickle end some attacks by clearing
 * isActioning from outside.
 */
using DG.Tweening;
using ZalveTor;
using UnityEngine;
//----------------------------------

public class Cthugha : EnemyUnit
{
	/// <summary>
	/// State objects are created once in Awake and reused; SwitchState maps each NPCState value to
	/// one of them.
	/// </summary>
	private IdleState idleState;
	private AttackState attackState;
	private SkillState skillState;
	public WeakState weakState;
	private MoveState moveState;
	private DeadState deadState;
	private TransferState transferState;
	public TrailRenderer trailRenderer;
	/// <summary>
	/// Chosen attack from 0 to 4. Modes 0 to 2 are picked above half health and modes 3 and 4 below
	/// it. Attack and ShootFireBall dispatch on this value, and it is mirrored to the animator's
	/// AttackMode parameter.
	/// </summary>
	[Header("攻擊模式")]
	[Foldout("狀態機", false)]
	[SerializeField] private int AttackMode;
	[Foldout("戰鬥用元件", false)]
	[SerializeField] private Transform Launcher;
	[Foldout("戰鬥用元件", false)]
	[SerializeField] private GameObject Summon_Obj;
	[SerializeField] private Transform CenterPos;
	[SerializeField] private Transform DargonHeadPos_A;
	[SerializeField] private Transform DargonHeadPos_B;
	[SerializeField] private Fireball FireBall_R;
	[SerializeField] private Fireball FireBall_B;
	[SerializeField] private GameObject AttackArea; //攻擊範圍
	/// <summary>
	/// Alternates the airborne low-health decision: false means the next one is a fireball attack,
	/// true means it is the Skill state, and Idle flips it each time.
	/// </summary>
	private bool IsSkill = false;
	public void Awake()
	{
		idleState = new IdleState();
		attackState = new AttackState();
		skillState = new SkillState();
		weakState = new WeakState();
		moveState = new MoveState();
		transferState = new TransferState();
		deadState = new DeadState();

		// The boss starts idle with a 2-second wait before its first decision. The target comes
		// from the PlayerControl singleton, so that singleton must exist by now.
		curState = idleState;
		curState.OnEnter(this);
		isActioning = true;
		actionTimeCounter = 2f;
		OnDie.AddListener(EnterDead);
		target = PlayerControl.instance.player;
	}
	//---------------------------------------
	public void EnterDead()
	{
		SwitchState(NPCState.Dead);
	}
	//---------------------------------------
	public void OnEnable()
	{
		// Awake runs before OnEnable, so curState is already set; re-enabling the object restarts
		// the current state.
		curState.OnEnter(this);
	}
	//-------------------------
	public void Update()
	{
		// The animator's ground flag is updated even while isEnable is false.
		Anim.SetBool("IsGround", physicsCheck.IsGround);
		if (isEnable)
		{
			curState.LogicUpdate();
		}
	}
	//-------------------------
	public void FixedUpdate()
	{
		if (isEnable)
		{
			curState.PhysicsUpdate();
		}
	}
	//-------------------------
	public bool ActionModeCheck(float percentage)
	{
		// Returns true only while health is strictly above the given percentage of max health.
		// With maxHealth 200 and percentage 50 the target is 100, so 101 returns true and 100
		// returns false.
		float TargetValue = maxHealth * (percentage / 100);
		print("currentHealth:" + currentHealth + "  TargetValue:" + TargetValue);
		if (currentHealth > maxHealth * (percentage / 100))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//---------------------------------------
	public bool DistanceCheck(float Dis)
	{
		// Only horizontal distance counts, and the comparison is strict.
		if (Mathf.Abs(transform.position.x - target.transform.position.x) < Dis)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	//---------------------------------------
	public override void LookTarget(Vector3 Pos)
	{
		// A target to the right gives a negative x here, so the sprite is mirrored with scale x -1
		// and faceDir becomes 1. An equal x leaves facing unchanged.
		Vector3 wantToGo = transform.position - Pos;
		if (wantToGo.x < 0)
		{
			transform.localScale = new Vector3(-1, 1, 1);
			faceDir = 1;
		}
		else if (wantToGo.x > 0)
		{
			transform.localScale = new Vector3(1, 1, 1);
			faceDir = -1;
		}
	}
	//---------------------------------------
	public override void Idle()
	{
		base.Idle();
		// While isActioning is set this waits out actionTimeCounter; the decision below runs only
		// once the flag is cleared.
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
			if (ActionModeCheck(50))
			{
				print("血量高於50");
				if (DistanceCheck(8))
				{
					print("距離8以內");
					// Random.Range with ints excludes the maximum, so this yields 0, 1 or 2.
					AttackMode = Random.Range(0, 3);
					switch (AttackMode)
					{
						case 0:
							AudioManager.instance.PlaySE("Boss_4_battle voice 01");
							break;
						case 1:
							AudioManager.instance.PlaySE("Boss_4_battle voice 02");
							break;
						case 2:
							AudioManager.instance.PlaySE("Boss_4_battle voice 03");
							break;
					}
					Anim.SetInteger("AttackMode", AttackMode);
					LookTarget(target.transform.position);
					SwitchState(NPCState.Attack);
				}
				else
				{
					print("距離6以外");
					SwitchState(NPCState.Move);
				}
			}
			else
			{
				// At or below half health: on the ground the boss first tweens to the centre, and
				// in the air it alternates a fireball attack with the Skill state through IsSkill.
				if (physicsCheck.IsGround)
				{
					MoveToCenter();
					SwitchState(NPCState.Transfer);
				}
				else
				{
					if (IsSkill)
					{
						SwitchState(NPCState.Skill);
						IsSkill = false;
					}
					else
					{
						// Gives Attack_D and Attack_E a 3-second countdown; Range(3, 5) picks 3 or
						// 4.
						actionTimeCounter = 3f;
						AttackMode = Random.Range(3, 5);
						switch (AttackMode)
						{
							case 3:
								AudioManager.instance.PlaySE("Boss_4_battle voice 04");
								break;
							case 4:
								AudioManager.instance.PlaySE("Boss_4_battle voice 05");
								break;
						}
						Anim.SetInteger("AttackMode", AttackMode);
						LookTarget(target.transform.position);
						SwitchState(NPCState.Attack);
						IsSkill = true;
					}
				}
			}
		}
	}
	//-------------------------------------
	public override void Attack()
	{
		base.Attack();
		print("AttackMode:" + AttackMode);
		// isAttack comes from the base class and gates every attack handler.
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
				case 4:
					Attack_E();
					break;
				default:
					break;
			}
		}
	}
	//---------------------------------------
	public void Attack_A()
	{
		print("直線鐮刀");
		// Attack_A, B and C do not count down. They wait for isActioning to be cleared from
		// outside, for example by CthughaAnimation.ActionOver or Sickle.Over, then return to idle
		// for 1 second.
		if (!isActioning)
		{
			actionTimeCounter = 1f;
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public void Attack_B()
	{
		print("迴旋鐮刀");
		if (!isActioning)
		{
			actionTimeCounter = 1f;
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public void Attack_C()
	{
		print("貼身近距離攻擊");
		if (!isActioning)
		{
			actionTimeCounter = 1f;
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public void Attack_D()
	{
		print("D");
		if (isActioning)
		{
			// D and E run their own countdown, set to 3 seconds by Idle, before returning to idle.
			actionTimeCounter -= Time.deltaTime;
			if (actionTimeCounter <= 0)
			{
				isActioning = false;
			}
		}
		else
		{
			actionTimeCounter = 1f;
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public void Attack_E()
	{
		print("D");
		if (isActioning)
		{
			actionTimeCounter -= Time.deltaTime;
			if (actionTimeCounter <= 0)
			{
				isActioning = false;
			}
		}
		else
		{
			actionTimeCounter = 1f;
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public void ShootFireBall()
	{
		// Only modes 3 and 4 launch a fireball, red and blue; any other mode does nothing here.
		Anim.SetInteger("AttackMode", AttackMode);
		switch (AttackMode)
		{
			case 3:
				FireBall_R.Init(Launcher.position, target.transform);
				break;
			case 4:
				FireBall_B.Init(Launcher.position, target.transform);
				break;
		}
	}
	//---------------------------------------
	public override void Dead()
	{
		print("死亡");
		// Clearing isEnable stops Update and FixedUpdate from driving the states; the body becomes
		// non-kinematic so physics takes over.
		rb2D.isKinematic = false;
		isEnable = false;
	}
	//---------------------------------------
	public void MoveToCenter()
	{
		// The body is made kinematic so physics does not fight the 1-second tween. Clearing
		// isActioning on completion is what lets Transfer move on to Idle.
		rb2D.isKinematic = true;

		transform.DOMove(CenterPos.position, 1).OnComplete(() =>
		{
			isActioning = false;
		});
	}
	//---------------------------------------
	public void JumpToTargetPosition()
	{
		float dir = target.transform.position.x - transform.position.x;

		// Vertical speed equals the horizontal distance, with a minimum of 10, and horizontal
		// speed is the signed offset. A target 4 units left gives velocity (-4, 10); one 15 units
		// right gives (15, 15). Clamping with the value itself as the maximum acts only as a lower
		// bound.
		jumpForce = Mathf.Abs(transform.position.x - target.transform.position.x);
		jumpForce = Mathf.Clamp(jumpForce, 10, jumpForce);
		print("jumpForce:" + jumpForce);
		Vector2 forceDir = new Vector2(dir, jumpForce);
		rb2D.velocity = forceDir;
	}
	//---------------------------------------
	public override void Move()
	{
		if (!isActioning)
		{
			// Once the move wait clears, this picks mode 0 or 1 and attacks regardless of
			// distance.
			AttackMode = Random.Range(0, 2);
			Anim.SetInteger("AttackMode", AttackMode);
			LookTarget(target.transform.position);
			SwitchState(NPCState.Attack);
		}
	}
	//---------------------------------------
	public override void Transfer()
	{
		if (!isActioning)
		{
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public override void Skill()
	{
		if (!isActioning)
		{
			// Restores physics so the boss falls from the centre, then gives Weak 5 seconds.
			rb2D.isKinematic = false;
			actionTimeCounter = 5f;
			SwitchState(NPCState.Weak);
		}
	}
	//---------------------------------------
	public override void Weak()
	{
		print("Weak");
		base.Weak();
		if (isActioning)
		{
			// The weak countdown only advances on the ground, so time spent falling does not
			// count.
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
			actionTimeCounter = 1f;
			SwitchState(NPCState.Idle);
		}
	}
	//---------------------------------------
	public override void StopAction()
	{
		base.StopAction();
	}
	//----------------------------------------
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
				GameManager.instance.Win();
				AudioManager.instance.PlaySE("Boss_4_battle voice 08");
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
				AudioManager.instance.PlaySE("Boss_4_battle voice 07");
				break;
			default:
				break;
		}
		// The old state's OnExit runs before the new state's OnEnter. Entering Dead also declares
		// the win, and entering Weak plays a voice line.
		curState.OnExit();
		curState = newState;
		curState.OnEnter(this);
	}
	//-----------------------------
	public override void Hurt(Attack Attacker)
	{
		base.Hurt(Attacker);
		// After the base applies damage, the boss health bar tweens to the new value over 0.5
		// seconds.
		GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
	}
	//-----------------------------
	public override void Hurt(int Damage)
	{
		base.Hurt(Damage);
		GameManager.instance.Enemy_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
	}
}
