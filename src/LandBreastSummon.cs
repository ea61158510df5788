/*
 * Spawns LandBreast enemies from the pool at random points in RangeX and RangeY, gives each the
 * target, and records it in LandBreasts so Clean can hide them all and OnKill can drop one. Summon
 * starts a chain in which each spawn waits 0.75 seconds before the next. Reaching TargetNum ends
 * the chain and clears the boss's isActioning.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LandBreastSummon : MonoBehaviour
{
    [SerializeField] private ShubNiggurath shubNiggurath;
    [SerializeField] private GameUnit Target;
    public List<LandBreast> LandBreasts;
    [SerializeField] private Vector2 RangeX;
    [SerializeField] private Vector2 RangeY;
    private bool IsSummoning = false;
    private int TargetNum = 0;

    
    public void Summon()
    {
        if (IsSummoning)
            return;
        IsSummoning = true;
        TargetNum = 1;
        SummonLandBreast(0);
    }

    public void SummonLandBreast(int Index)
    {
        var landBreast = LandBreastPool.instance.GetObj();
        float randomX = Random.Range(RangeX.x, RangeX.y);
        float randomY = Random.Range(RangeY.x, RangeY.y);
        Vector2 pos = new Vector2(randomX, randomY);
        print("Pos:" + pos);
        landBreast.Spawn(pos);
        // This repeats a setting that Spawn already made, so the body stays kinematic until the
        // idle wait ends.
        landBreast.rb2D.isKinematic = true;
        LandBreasts.Add(landBreast);
        landBreast.target = Target;
        int temp_I = Index;
        Index = temp_I + 1;
        float Value = 0;
        // Summon sets TargetNum to 1, so the first call spawns one enemy and finishes immediately.
        if(Index >= TargetNum)
        {
            SummonOver();
            return;

        }

        DOTween.To(() => Value, (x) => Value = x, 1, 0.75f)
            .SetUpdate(UpdateType.Fixed, true)
            .OnComplete(() => {
                SummonLandBreast(Index);
            });
    }

    public void Clean()
    {
        for (int i = 0; i < LandBreasts.Count; i++)
        {
            LandBreasts[i].gameObject.SetActive(false);
        }
        LandBreasts.Clear();
    }

    public void SummonOver()
    {
        IsSummoning = false;
        shubNiggurath.isActioning = false;
    }
    public void OnKill(LandBreast landBreast)
    {
        LandBreasts.Remove(landBreast);
    }
}
