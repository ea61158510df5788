/*
 * Boomerang sickle for Cthugha. Shoot sends it from a to b over 1 second, straight or arced, and
 * Back returns it to a over 1 second. Over then hides it and clears Cthugha's isActioning, which
 * ends the waiting attack.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
//----------------------------------

public class Sickle : MonoBehaviour
{
	[SerializeField] private Cthugha cthugha;
	[SerializeField] private Vector3 Pos_A;
	[SerializeField] private Vector3 Pos_B;
	[SerializeField] private int Type;
	//-----------------------------------
	public void Shoot(Vector3 a, Vector3 b, int Type)
	{
		print("ShootSickle:" + Type);
		// Kills tweens targeting this transform, including the arc tween tagged with SetTarget, so
		// a new throw cancels the old one. The Type parameter hides the serialized field, which
		// stays unchanged. Any value other than 0 or 1 leaves the sickle shown at a.
		transform.DOKill();
		Pos_A = a;
		Pos_B = b;
		this.gameObject.SetActive(true);
		this.transform.position = Pos_A;
		if (Type == 0)
		{
			print("ShootSickleA");
			transform.DOMove(Pos_B, 1).SetEase(Ease.Linear).OnComplete(() =>
			{
				Back();
			});
		}
		else if (Type == 1)
		{
			float Value = 0;
			print("ShootSickleB");
			DOTween.To(() => Value, x => Value = x, 1, 1).SetTarget(transform).SetUpdate(UpdateType.Fixed).OnUpdate(() => {Move(Value);}).OnComplete(() =>
			{
				Back();
			});
		}
	}
	//---------------------------------
	public void Move(float Value)
	{
		float newX = Mathf.Lerp(Pos_A.x, Pos_B.x, Value);
		// Adds 2 * sin(pi * Value) to the straight line: the offset is 0 at both ends and 2 units
		// at Value 0.5.
		float newY = Mathf.Lerp(Pos_A.y, Pos_B.y, Value) + 2 * (Mathf.Sin(Value * Mathf.PI));
		this.transform.position = new Vector3(newX, newY, 0);
	}
	//---------------------------------------
	public void Back()
	{
		transform.DOMove(Pos_A, 1).SetEase(Ease.Linear).OnComplete(() =>
		{
			Over();
		});
	}
	//-----------------------------
	public void SickleSE()
	{
		ZalveTor.AudioManager.instance.PlaySE("BOSS_4_Sickle");
	}
	//-------------------------
	public void Over()
	{
		this.gameObject.SetActive(false);
		cthugha.isActioning = false;
	}
}
