/*
 * Fires the listed Floor_Lightning objects one after another in the boss's facing direction, with
 * a fixed delay between shots. Spawn resets the chain and fires the first one. Shoot places and
 * starts one element, then schedules itself for the next.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Floor_LightningGroup : MonoBehaviour
{
    [SerializeField]
    private Nyarlathotep nyarlathotep;
    [SerializeField]
    private List<Floor_Lightning> Floor_Lightnings;

    private int Dir;
    private int m_Index;
    private float Space;

    public void Spawn()
    {
        print("Spwan");
        m_Index = 0;
        Dir = nyarlathotep.faceDir;
        Space = 1.15f;
        Shoot(m_Index);
        ZalveTor.AudioManager.instance.PlaySE("BOSS_5_AirLightningBall");
    }

    public void Shoot(int Index)
    {
        m_Index = Index;
        Floor_Lightnings[Index].transform.localPosition = new Vector3(0, 3.2f, 0);

        Floor_Lightnings[Index].Init(Dir);
        float Value = 0;
        m_Index++;
        if (m_Index < Floor_Lightnings.Count)
        {
            // The tween only serves as a 1.15 s timer, so with four elements they fire at 0, 1.15,
            // 2.3 and 3.45 s.
            DOTween.To(() => { return Value; },
                        (x) => { Value = x; },
                        1, Space).OnComplete(() =>
                        {
                            Shoot(m_Index);
                        });
        }
    }
}
