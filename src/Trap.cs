/*
 * Runs a horizontally sweeping trap that swallows the player and then drops them at the mirrored
 * negative height. Init places it at height Hight and fades it in, and FixedUpdate moves it each
 * physics step. On first overlap it disables the enemy, freezes the player and plays FadeOut.
 * FadeOutOver then moves the player below, and half a second later TrapOver deals Damage, hides
 * the trap, unfreezes the player and re-enables the enemy.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class Trap : MonoBehaviour
{
	public void Init(int dir, float PosX)
	{
		Dir = dir;
		transform.position = new Vector3(PosX, Hight, 0f);
		IsHit = false;
		ZalveTor.AudioManager.instance.PlaySE("8.Wormhole 2 glide");
		Anim.SetTrigger("FadeIn");
		Player = PlayerControl.instance.player;
	}

	public void Move()
	{
		if (IsHit)
		{
			return;
		}
		// With Dir of 1 or -1 the trap bounces between x 70 and 100, and it can pass either bound
		// by up to one step before turning.
		transform.position += new Vector3(Dir * Speed, 0f, 0f);
		if (Dir > 0)
		{
			if (transform.position.x > border_R)
			{
				Dir = -Dir;
				return;
			}
		}
		else if (transform.position.x < border_L)
		{
			Dir = -Dir;
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void FixedUpdate()
	{
		Move();
	}

	public void FadeInOver()
	{
	}

	public void FadeOutOver()
	{
		transform.position = new Vector3(transform.position.x, -Hight, transform.position.z);
		print("陷阱位置:" + transform.position.ToString());
		Player.transform.position = transform.position;
		Dir = 0;
		Anim.SetTrigger("FadeIn");
		float Value = 0f;
		// The tween drives a local value from 0 to 1 over 0.5 seconds, serving only as a delay
		// before TrapOver.
		DOTween.To(() => Value, x => Value = x, 1f, 0.5f).OnComplete(TrapOver);
		ZalveTor.AudioManager.instance.PlaySE("10.Wormhole 4 crash");
	}

	public void TrapOver()
	{
		Player.Hurt(Damage);
		gameObject.SetActive(false);
		Player.UnFrozen();
		m_Enemy.isEnable = true;
		m_Enemy.actionTimeCounter = 0f;
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if (IsHit)
		{
			return;
		}
		// This flag is set at once because the stay callback repeats while overlapping, so the
		// capture runs only once per Init.
		IsHit = true;
		m_Enemy.isEnable = false;
		print("Frozen:" + other.name);
		Player.Anim.SetInteger("FrozenType", 0);
		Player.Frozen();
		transform.position = new Vector3(other.transform.position.x, transform.position.y, transform.position.z);
		Anim.SetTrigger("FadeOut");
		ZalveTor.AudioManager.instance.PlaySE("9.Wormhole 3 engulf");
	}

	[SerializeField]
	private EnemyUnit m_Enemy;

	[SerializeField]
	private PlayerUnit Player;

	[SerializeField]
	private float Speed;

	[SerializeField]
	private float Life;

	[SerializeField]
	private int Dir;

	[SerializeField]
	private float Hight;

	[SerializeField]
	private bool IsHit;

	[SerializeField]
	private Animator Anim;

	[SerializeField]
	private int Damage;

	private float border_R = 100f;

	private float border_L = 70f;
}
