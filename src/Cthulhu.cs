/*
 * Runs a sea boss that cycles its attacks in a fixed order. Idle waits out actionTimeCounter while
 * isActioning is set, then prepares the current AttackMode and enters Attack. Modes 0 and 1 fire
 * fish and bubbles from pools on a timer, mode 2 walks in faceDir, and mode 3 raises a wave and
 * then enters Weak. Each handler sets the next wait, and AttackMode advances 0, 1, 2, 3, wrapping
 * to 0 in Weak. Pooled projectiles are recorded in pool lists so UnSummonWave and StopAction can
 * clear them.
 */
using ZalveTor;
using DG.Tweening;
using UnityEngine;
//----------------------------------

public class Cthulhu : EnemyUnit
{
	private IdleState idleState;
	private AttackState attackState;
	private SkillState skillState;
	private WeakState weakState;
	private DeadState deadState;
	[Header("攻擊模式")]
	[Foldout("狀態機", false)]
	[SerializeField] private int AttackMode;
	[Foldout("戰鬥用元件", false)]
	[SerializeField] private Transform Launcher;
	[Foldout("戰鬥用元件", false)]
	[SerializeField] private GameObject Summon_Obj;
	[Foldout("戰鬥用元件", false)]
	[SerializeField] private GameObject Skill_Obj;
	/// <summary>
	/// MoveSpeed is Attack_C's walk speed in units per second, ShootCD the seconds between shots,
	/// and ShootMaxIndex the number of shots per volley.
	/// </summary>
	private float MoveSpeed = 0.5f;
	private float ShootCD = 2.75f;
	private int ShootMaxIndex = 2;
	private float ShootTimer;
	private int ShootIndex = 0;
	public void Awake()
	{
		idleState = new IdleState();
		attackState = new AttackState();
		skillState = new SkillState();
		weakState = new WeakState();
		deadState = new DeadState();

		curState = idleState;
		curState.OnEnter(this);
		isActioning = true;
		// The first decision comes 1 second after start and always uses mode 0.
		actionTimeCounter = 1;
		AttackMode = 0;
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
		curState.OnEnter(this);
	}
	//-------------------------
	public void Update()
	{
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
	//---------------------------------------
	public override void Idle()
	{
		base.Idle();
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
			// Mode 2 gets a 3-second walk and faces the player. Mode 3 gets 5 seconds and raises
			// the wave immediately. Mode 1 plays no voice line.
			if (AttackMode == 2)
			{
				actionTimeCounter = 3;
				LookTarget(target.transform.position);
				AudioManager.instance.PlaySE("Boss_1_battle voice 02");
			}
			if (AttackMode == 3)
			{
				AudioManager.instance.PlaySE("Boss_1_battle voice 03");
				actionTimeCounter = 5f;
				LookTarget(target.transform.position);
				SummonWave();
			}
			if (AttackMode == 0)
			{
				AudioManager.instance.PlaySE("Boss_1_battle voice 01");
			}
			SwitchState(NPCState.Attack);
		}
	}
	//-------------------------------------
	public override void Attack()
	{
		base.Attack();
		print("AttackMode:" + AttackMode);
		if (isAttack)
		{
			switch (AttackMode)
			{
				case 0:
					// Both volley modes use 2 shots.
					ShootMaxIndex = 2;
					Attack_A();
					break;
				case 1:
					ShootMaxIndex = 2;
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
	//---------------------------------------
	public void Attack_A()
	{
		print("A");
		if (isActioning)
		{
			// Shots come every ShootCD seconds. With 2.75 and 2 shots they fire at 2.75 s and 5.5
			// s, and the next frame clears isActioning.
			if (ShootIndex < ShootMaxIndex)
			{
				ShootTimer += Time.deltaTime;
				if (ShootTimer >= ShootCD)
				{
					ShootFish();
					ShootTimer = 0;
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
			// Resets the volley counters for the next use and advances to the next mode after a
			// 1-second idle.
			actionTimeCounter = 1;
			SwitchState(NPCState.Idle);
			ShootIndex = 0;
			ShootTimer = 0;
			AttackMode++;
		}
	}
	//---------------------------------------
	public void Attack_B()
	{
		print("B");
		if (isActioning)
		{
			if (ShootIndex < ShootMaxIndex)
			{
				ShootTimer += Time.deltaTime;
				if (ShootTimer >= ShootCD)
				{
					ShootBubble();
					ShootTimer = 0;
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
			actionTimeCounter = 1;
			SwitchState(NPCState.Idle);
			ShootIndex = 0;
			ShootTimer = 0;
			AttackMode++;
		}
	}
	//---------------------------------------
	public void Attack_C()
	{
		print("C");
		if (isActioning)
		{
			Anim.SetBool("Cthulhu_Attack", true);
			// Walks MoveSpeed units per second in faceDir; the 3 seconds set by Idle cover 1.5
			// units.
			transform.position += new Vector3(MoveSpeed * faceDir * Time.deltaTime, 0, 0);
			actionTimeCounter -= Time.deltaTime;
			if (actionTimeCounter <= 0)
			{
				isActioning = false;
			}
		}
		else
		{
			Anim.SetBool("Cthulhu_Attack", false);
			// A long 8-second idle comes before the wave attack.
			actionTimeCounter = 8;
			SwitchState(NPCState.Idle);
			AttackMode++;
		}
	}
	//---------------------------------------
	public void Attack_D()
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
			// Clears the wave and projectiles, then gives Weak 5 seconds.
			UnSummonWave();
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
			actionTimeCounter -= Time.deltaTime;
			if (actionTimeCounter <= 0)
			{
				isActioning = false;
			}
		}
		else
		{
			actionTimeCounter = 1;
			SwitchState(NPCState.Idle);
			// Mode 3 becomes 4 here and wraps to 0, which restarts the cycle.
			AttackMode++;
			if (AttackMode >= 4)
			{
				AttackMode = 0;
			}
		}
	}
	//---------------------------------------
	public void ShootFish()
	{
		// Each shot is taken from the pool, placed at the launcher, aimed at the target and
		// recorded in the pool's list for later cleanup.
		Fish Obj = FishPool.instance.GetObj();
		Obj.transform.position = Launcher.position;
		Obj.gameObject.SetActive(true);
		Obj.Init(target);
		FishPool.instance.Fishs.Add(Obj);
	}
	//---------------------------------------
	public void ShootBubble()
	{
		Bubble Obj = BubblePool.instance.GetObj();
		Obj.transform.position = Launcher.position;
		Obj.gameObject.SetActive(true);
		Obj.Init(target);
		BubblePool.instance.Bubbles.Add(Obj);
	}
	//---------------------------------------
	public void SummonWave()
	{
		// Slides the summon object to y -3 over 1 second and only then shows the skill object.
		Summon_Obj.transform.DOMoveY(-3.0f, 1).OnComplete(() =>
		{
			Skill_Obj.SetActive(true);
		});
	}
	//---------------------------------------
	public void UnSummonWave()
	{
		// Fish are parked at (0, 10, 0) with isEnable off and stay in their list. Bubbles are
		// deactivated and their list emptied. Each pillar takes 10 damage and the pillar list is
		// emptied. Finally the summon object slides back to y -5.
		for (int i = 0; i < FishPool.instance.Fishs.Count; i++)
		{
			FishPool.instance.Fishs[i].transform.position = new Vector3(0, 10, 0);
			FishPool.instance.Fishs[i].isEnable = false;
		}
		for (int i = 0; i < BubblePool.instance.Bubbles.Count; i++)
		{
			BubblePool.instance.Bubbles[i].gameObject.SetActive(false);
		}
		BubblePool.instance.Bubbles.Clear();
		for (int i = 0; i < PillarPool.instance.Pillars.Count; i++)
		{
			PillarPool.instance.Pillars[i].Hurt(10);
		}
		PillarPool.instance.Pillars.Clear();
		Skill_Obj.SetActive(false);
		Summon_Obj.transform.DOMoveY(-5.0f, 1);
	}
	//---------------------------------------
	public override void StopAction()
	{
		base.StopAction();
		// Hides all fish through the pool, then deactivates every tracked bubble and empties the
		// bubble list.
		FishPool.instance.HideAll();
		for (int i = 0; i < BubblePool.instance.Bubbles.Count; i++)
		{
			BubblePool.instance.Bubbles[i].gameObject.SetActive(false);
		}
		BubblePool.instance.Bubbles.Clear();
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
				AudioManager.instance.PlaySE("Boss_1_battle voice 06");
				break;
			case NPCState.Idle:
				newState = idleState;
				break;
			case NPCState.Skill:
				newState = skillState;
				AudioManager.instance.PlaySE("Boss_1_battle voice 04");
				break;
			case NPCState.Weak:
				newState = weakState;
				AudioManager.instance.PlaySE("Boss_1_battle voice 05");
				break;
			default:
				break;
		}
		// The old state's OnExit runs before the new state's OnEnter. Entering Dead also declares
		// the win, and entering Skill or Weak plays a voice line.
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
