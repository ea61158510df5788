/*
 * Animation-event hook that plays the sea boss's skill sound effect.
 */
using UnityEngine;

public class CthulhuTentacleAnimation : MonoBehaviour
{
	public void Tentacle_SE()
	{
		ZalveTor.AudioManager.instance.PlaySE("Boss_1_Skill");
	}
}
