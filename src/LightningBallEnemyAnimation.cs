/*
 * Sound hooks for the ball enemy: one plays its looping sound, the other its destruction sound.
 */
using DG.Tweening;
using UnityEngine;

public class LightningBallEnemyAnimation : MonoBehaviour
{
    public void IdleSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_LightningBallEenemy_Loop");
    }

    public void DeadSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_LightningBallEenemy_Destory");
    }
}
