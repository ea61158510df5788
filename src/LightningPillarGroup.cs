/*
 * Starts the first two pillars moving in opposite directions, right and left, and plays one attack
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningPillarGroup : MonoBehaviour
{
    [SerializeField]
    private List<LightningPillar> LightningPillars;

    public void Spawn()
    {
        LightningPillars[0].Init(1);
        LightningPillars[1].Init(-1);
        ZalveTor.AudioManager.instance.PlaySE("BOOS_5M_Attack_A");
    }
}
