/*
 * Receives animation events for the fire boss and forwards them. It clears the boss's isActioning
 * to end an attack, throws the sickle, fires, jumps, shows a dragon head and toggles the attack
 * area.
 */
using System.Collections.Generic;
using UnityEngine;

public class CthughaAnimation : MonoBehaviour
{
	[SerializeField] private Cthugha cthugha;
	[SerializeField] private GameObject AttackArea;//攻擊範圍
	[SerializeField] private List<DargonHead> dargonHeads;
	[SerializeField] private Sickle sickle;
	//------------------------------------
	public void ActionOver()
	{
		cthugha.isActioning = false;
	}
	//------------------------
	public void ShootSickle_A()
	{
		// The throw starts 0.5 above this object and ends 8 units ahead in faceDir; type 0 flies
		// straight and type 1 arcs.
		sickle.Shoot(this.transform.position + new Vector3(0, 0.5f, 0), this.transform.position + new Vector3(cthugha.faceDir * 8, 0.5f, 0), 0);
	}
	//------------------------
	public void ShootSickle_B()
	{
		sickle.Shoot(this.transform.position + new Vector3(0, 0.5f, 0), this.transform.position + new Vector3(cthugha.faceDir * 8, 0.5f, 0), 1);
	}
	//------------------------
	public void ShootFireBall()
	{
		cthugha.ShootFireBall();
	}
	//------------------------
	public void JumpToPlayer()
	{
		cthugha.JumpToTargetPosition();
	}
	//------------------------
	public void ShowDragonHead()
	{
		// Range(0, 2) gives 0 or 1, so the list needs at least two heads.
		int RandomValue = Random.Range(0, 2);
		dargonHeads[RandomValue].Show();
	}
	//------------------------
	public void ShowAttackArea()
	{
		AttackArea.SetActive(true);
	}
	//------------------------
	public void HideAttackArea()
	{
		AttackArea.SetActive(false);
	}
}
