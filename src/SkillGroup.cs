/*
 * Lays out its skill objects in a row and starts them one after another, 0.05 seconds apart,
 * leaving one randomly chosen slot unused.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SkillGroup : MonoBehaviour
{
    [SerializeField] private List<SkillObject> skillObjects;
    [SerializeField] private int Dir;
    [SerializeField] private float Space;
    [SerializeField] int HideIndex;

    public void Test()
    {
        Init(-1,transform.position.x);
    }

    public void Init(int dir,float PosX)
    {
        Dir = -1;
        // The integer Range excludes the max, so any index from 0 to Count-1 can be the gap.
        HideIndex = Random.Range(0, skillObjects.Count);
        for (int i = 0; i < skillObjects.Count; i++)
        {
            // For example, with Dir -1 and Space 2, object 2 sits at local x -4.
            skillObjects[i].transform.localPosition = new Vector3(i * Space * Dir,0,0);
        }
        Show(0);
    }

    /// <summary>
    /// Chains through tween callbacks instead of a loop, so each index runs 0.05 seconds after the
    /// previous one. The chain stops at the last index.
    /// </summary>
    public void Show(int  Index)
    {
        if (Index != HideIndex)
        {
            skillObjects[Index].Init();
        }
        if (Index < skillObjects.Count-1)
        {            
            Index++;            
            float Value = 0;
            DOTween.To(() => Value, x => Value = x, 1, 0.05f)
                .OnComplete(() => Show(Index));            
        }
    }
}
