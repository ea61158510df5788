/*
 * Fires a burst of three lightning balls from the launcher of the linked Nyarlathotep, 15 degrees
 * apart. Each Shoot call schedules the next one through a short DOTween delay.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class Air_LightningBallGroup : MonoBehaviour
{
    [SerializeField] Nyarlathotep nyarlathotep;
    [SerializeField] List<Air_LightningBall> Air_LightningBalls;
    [SerializeField] bool IsOver = true;

    int m_Index;
    float m_Angle = 165;
    float Space;

    public void Spawn()
    {
        Debug.print("Spwan");
        m_Index = 0;
        Space = 0.02f;
        Shoot(m_Index);
    }

    public void Shoot(int Index)
    {
        m_Index = Index;
        Air_LightningBall ball = GetBall();
        ball.transform.position = nyarlathotep.Launcher.position;
        // Index 0, 1 and 2 give angles of 165, 180 and 195 degrees.
        ball.Init(m_Angle +(Index*15));
        float Value = 0;
        m_Index++;
        if (m_Index < 3)
        {
            // The tween on a throwaway local only acts as a 0.02 s timer, and its completion fires
            // the next shot.
            DOTween.To(() => Value, x => Value = x, 1, Space).OnComplete(() => {
                Shoot(m_Index);
            });
        }
    }

    /// <summary>
    /// Returns the last inactive ball in the list, or null when every ball is active.
    /// </summary>
    public Air_LightningBall GetBall()
    {
        Air_LightningBall ball = null;
        for (int i = 0; i < Air_LightningBalls.Count; i++)
        {
            if (!Air_LightningBalls[i].gameObject.activeSelf)
            {
                ball = Air_LightningBalls[i];
            }
        }
        return ball;
    }




}
