/*
 * Runs a tower of platforms that must be destroyed from the bottom up while the boss is kept
 * invulnerable. Spawn stacks the platforms one unit apart, reveals them 0.5 seconds apart, and
 * raises TerrainHit from -5 to 0 over three seconds, after which only the bottom platform can be
 * hurt. Each platform death shifts the stack down and unlocks the new bottom. After the last one,
 * the tower sinks away and the boss turns weak.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BreastTower : MonoBehaviour
{
    [SerializeField] private ShubNiggurath shubNiggurath;
    [SerializeField] private List<BreastPlatform> Platform_List;
    /// <summary>
    /// Index of the lowest platform still standing, which also equals the number of platforms
    /// destroyed.
    /// </summary>
    public int CurIndex = 0;
    [SerializeField] private Transform TerrainHit;

    public void Spawn()
    {
        gameObject.SetActive(true);
        CurIndex = 0;
        for (int i = 0; i < Platform_List.Count; i++)
        {
            Platform_List[i].transform.localPosition = new Vector3(0, i, 0);
            Platform_List[i].rb2D.isKinematic = true;
            Platform_List[i].isInvulnerable = true;
            Platform_List[i].gameObject.SetActive(false);
        }
        shubNiggurath.isInvulnerable = true;
        TerrainHit.DOKill();
        TerrainHit.localPosition = new Vector3(0, -5, 0);
        SpawnPlatform(0);
        TerrainHit.DOLocalMoveY(0, 3).SetEase(Ease.Linear).OnComplete(()=>{
            SpawnOver();
        });
    }

    public void SpawnPlatform(int Index)
    {
        Platform_List[Index].gameObject.SetActive(true);
        Platform_List[Index].Spawn(Platform_List[Index].transform.position);
        ZalveTor.AudioManager.instance.PlaySE("BOSS_3_BreastTower_Spawn");
        int temp_I = Index;
        Index = temp_I + 1;
        float Value = 0;
        if(Index < Platform_List.Count)
        {
            DOTween.To(() => Value, (x) => Value = x, 1.0f, 0.5f)
            .SetUpdate(UpdateType.Fixed, true)
            .OnComplete(() => {
                SpawnPlatform(Index);
            });
        }
        
    }

    public void SpawnOver()
    {
        print("SpawnOver");
        Platform_List[0].isInvulnerable = false;
    }

    public void Update()
    {
        // This is re-applied every frame until every platform is gone, and this class never clears
        // it.
        if(CurIndex < Platform_List.Count)
        {
            shubNiggurath.isInvulnerable = true;
        }
    }

    public void OnPlatformDead()
    {
        CurIndex++;
        print("KillPlatform:" + CurIndex.ToString());
        if(CurIndex < Platform_List.Count)
        {
            // Example with CurIndex at 2: TerrainHit moves to y -2, platform 2 drops to y 0 and
            // platform 3 to y 1, so the survivors stay stacked from zero.
            TerrainHit.DOLocalMoveY(-CurIndex, 0.25f).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed, true);
            for(int i = 0; i < Platform_List.Count; i++)
            {
                if(i >= CurIndex)
                {
                    Platform_List[i].transform.DOLocalMoveY(i - CurIndex, 0.5f).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed, true);
                }
            }
        }
        else
        {
            TerrainHit.DOLocalMoveY(-5, 0.25f).OnComplete(() => {
                gameObject.SetActive(false);
            });
            shubNiggurath.actionTimeCounter = 6;
            shubNiggurath.SwitchState(NPCState.Weak);
            print("5層都打完了");
        }
    }

    public void NextPlatform()
    {
        // This relies on OnPlatformDead having already advanced CurIndex. If it runs first, the
        // destroyed platform is unlocked instead of the next one.
        if (CurIndex < Platform_List.Count)
            Platform_List[CurIndex].isInvulnerable = false;
    }
}
