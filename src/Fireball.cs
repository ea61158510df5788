/*
 * Fireball projectile reused by Cthugha. Init aims it at a target and resets it, and FixedUpdate
 * moves it along its up axis until its life runs out. A trigger with a layer in targetLayer stops
 * it, shows an explosion at ground height and spreads four pairs of hit objects outward before
 * hiding it.
 */
using Cinemachine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
//----------------------------------
public class Fireball : MonoBehaviour
{
	[SerializeField] private GameObject AttackArea;
	[SerializeField] private float Speed;
	[SerializeField] private float Life;
	[SerializeField] private BoxCollider2D Box2D;
	[SerializeField] private GameObject Boom;
	[SerializeField] private List<FireBallHitObject> R_Hit_Obj;
	[SerializeField] private List<FireBallHitObject> L_Hit_Obj;
	[SerializeField] private GameObject Anim;
	/// <summary>
	/// Runtime speed and life, copied from Speed and Life in Init; a hit sets the speed to 0.
	/// </summary>
	float m_Speed = 1.5f;
	float m_Life = 5.0f;
	[SerializeField] private LayerMask targetLayer;
	public void Init(Vector3 Pos, Transform Target)
	{
		this.transform.position = Pos;
		Vector3 differenceInPosition = Target.position - this.transform.position;
		float targetRotationInRadians = Mathf.Atan2(differenceInPosition.y, differenceInPosition.x);
		float targetRotationInDegrees = targetRotationInRadians * Mathf.Rad2Deg;
		// Atan2 gives the angle from the x axis, and 90 is subtracted because movement follows
		// transform.up. A target straight to the right gives 0, so the rotation is -90 and up
		// points along +x.
		this.transform.rotation = Quaternion.Euler(0, 0, targetRotationInDegrees - 90);
		// Re-enables what the previous hit turned off, so the same object can be fired again.
		Box2D.enabled = true;
		AttackArea.SetActive(true);
		Boom.SetActive(false);
		Anim.SetActive(true);
		this.gameObject.SetActive(true);
		m_Life = Life;
		m_Speed = Speed;
		print("Init");
	}
	//-----------------------------------
	private void FixedUpdate()
	{
		// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step.
		this.transform.position += transform.up * m_Speed * Time.deltaTime;
		m_Life -= Time.deltaTime;
		if (m_Life <= 0)
		{
			this.gameObject.SetActive(false);
		}
	}
	//-----------------------------------
	private void OnTriggerStay2D(Collider2D other)
	{
		// True when the other object's layer bit is set in the mask.
		if ((targetLayer.value & (1 << other.gameObject.layer)) > 0)
		{
			m_Speed = 0;
			Boom.transform.position = new Vector3(this.transform.position.x, -3.75f, 0);
			Boom.SetActive(true);
			Anim.SetActive(false);
			AttackArea.SetActive(false);
			ShowHitObj(0);
			// The collider is turned off so the stay callback does not restart the chain on every
			// physics step.
			Box2D.enabled = false;
		}
	}
	//-----------------------------------
	public void ShowHitObj(int Index)
	{
		// Pair Index sits Index + 1 units on either side of the fireball, and each piece keeps its
		// own y and z.
		R_Hit_Obj[Index].transform.position = new Vector3((this.transform.position.x) + (Index + 1), R_Hit_Obj[Index].transform.position.y, R_Hit_Obj[Index].transform.position.z);
		R_Hit_Obj[Index].Show();
		L_Hit_Obj[Index].transform.position = new Vector3((this.transform.position.x) - (Index + 1), L_Hit_Obj[Index].transform.position.y, L_Hit_Obj[Index].transform.position.z);
		L_Hit_Obj[Index].Show();
		if (Index < 3)
		{
			float Value = 0;
			// An empty 0.15-second tween serves as a delay. Indexes 0 to 3 show four pairs, so
			// each list needs four entries, and the fireball hides after the last pair.
			int callIndex = ++Index;
			DOTween.To(() => Value, x => Value = x, 1, 0.15f).OnComplete(() =>
			{
				ShowHitObj(callIndex);
			});
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

}
