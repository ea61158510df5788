/*
 * Spawns AirBreast enemies from the pool at random spots inside RangeX and RangeY, hands each one
 * the target, and records it in AirBreasts so Clean can deactivate them all. Summon starts a chain
 * in which each spawn schedules the next one after 0.75 seconds. When the count reaches TargetNum,
 * the chain ends by clearing the boss's isActioning.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AirBreastSummon : MonoBehaviour
{
    [SerializeField] private ShubNiggurath shubNiggurath;
    [SerializeField] private GameUnit Target;
    public List<AirBreast> AirBreasts;
    [SerializeField] private Vector2 RangeX;
    [SerializeField] private Vector2 RangeY;
    /// <summary>
    /// Blocks a second Summon while a chain is still running.
    /// </summary>
    private bool IsSummoning = false;
    private int TargetNum = 0;

    
    public void Summon()
    {
        if (IsSummoning)
            return;
        IsSummoning = true;
        TargetNum = 1;
        SummonAirBreast(0);
    }

    public void SummonAirBreast(int Index)
    {
        var airBreast = AirBreastPool.instance.GetObj();
        float randomX = Random.Range(RangeX.x, RangeX.y);
        float randomY = Random.Range(RangeY.x, RangeY.y);
        Vector2 pos = new Vector2(randomX, randomY);
        airBreast.Spawn(pos);
        // Instances are removed by OnKill and Clean, so a pooled object reused again can appear in
        // the list twice.
        AirBreasts.Add(airBreast);
        airBreast.target = Target;
        int temp_I = Index;
        Index = temp_I + 1;
        float Value = 0;
        // With TargetNum at 1, Summon calls this with 0, Index becomes 1, and SummonOver runs at
        // once. So exactly one enemy appears and no tween starts.
        if(Index >= TargetNum)
        {
            SummonOver();
            return;

        }

        DOTween.To(() => Value, (x) => Value = x, 1, 0.75f)
            .SetUpdate(UpdateType.Fixed, true)
            .OnComplete(() => {
                SummonAirBreast(Index);
            });
    }

    public void Clean()
    {
        for (int i = 0; i < AirBreasts.Count; i++)
        {
            AirBreasts[i].gameObject.SetActive(false);
        }
        AirBreasts.Clear();
    }

    public void SummonOver()
    {
        IsSummoning = false;
        shubNiggurath.isActioning = false;
    }
    public void OnKill(AirBreast airBreast)
    {
        AirBreasts.Remove(airBreast);
    }
}
