/*
 * Animation-event hook that plays the sea boss's attack C sound.
 */
using UnityEngine;

public class CthulhuAniamtion : MonoBehaviour
{
	public void Attack_C_SE()
	{
		ZalveTor.AudioManager.instance.PlaySE("Boss_1_Attack_C");
	}
}
