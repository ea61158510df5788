using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class Trap : MonoBehaviour
{
	public void Init(int dir, float PosX)
	{
		this.Dir = dir;
		base.transform.position = new Vector3(PosX, this.Hight, 0f);
		this.IsHit = false;
		ZalveTor.AudioManager.instance.PlaySE("8.Wormhole 2 glide");
		this.Anim.SetTrigger("FadeIn");
		this.Player = PlayerControl.instance.player;
	}

	public void Move()
	{
		if (this.IsHit)
		{
			return;
		}
		// Speed is per physics step and the limit may be overshot: 99.5 plus 1 reaches 100.5
		// before turning at 100.
		base.transform.position += new Vector3((float)this.Dir * this.Speed, 0f, 0f);
		if (this.Dir > 0)
		{
			if (base.transform.position.x > this.border_R)
			{
				this.Dir = -this.Dir;
				return;
			}
		}
		else if (base.transform.position.x < this.border_L)
		{
			this.Dir = -this.Dir;
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	private void FixedUpdate()
	{
		this.Move();
	}

	public void FadeInOver()
	{
	}

	public void FadeOutOver()
	{
		// Drops to the mirrored height below zero and carries the player along.
		base.transform.position = new Vector3(base.transform.position.x, -this.Hight, base.transform.position.z);
		print("陷阱位置:" + base.transform.position.ToString());
		this.Player.transform.position = base.transform.position;
		this.Dir = 0;
		this.Anim.SetTrigger("FadeIn");
		float Value = 0f;
		// Tweens a throwaway value only as a 0.5 second delay before TrapOver.
		DOTween.To(() => Value, delegate(float x)
		{
			Value = x;
		}, 1f, 0.5f).OnComplete(delegate
		{
			this.TrapOver();
		});
		ZalveTor.AudioManager.instance.PlaySE("10.Wormhole 4 crash");
	}

	public void TrapOver()
	{
		this.Player.Hurt(this.Damage);
		base.gameObject.SetActive(false);
		this.Player.UnFrozen();
		this.m_Enemy.isEnable = true;
		this.m_Enemy.actionTimeCounter = 0f;
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		if (this.IsHit)
		{
			return;
		}
		// Set first because this trigger fires every physics step while overlapping, so the
		// capture runs only once; it also halts Move until Init clears it.
		this.IsHit = true;
		this.m_Enemy.isEnable = false;
		print("Frozen:" + other.name);
		this.Player.Anim.SetInteger("FrozenType", 0);
		this.Player.Frozen();
		base.transform.position = new Vector3(other.transform.position.x, base.transform.position.y, base.transform.position.z);
		this.Anim.SetTrigger("FadeOut");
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
