/*
 * Respawns every listed ball enemy at its current position and tracks a readiness timer. Spawn
 * sets IsSpawn and resets Timer to 30. FixedUpdate counts Timer down only while IsSpawn is false
 * and raises IsReady once it reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightningBallEnemyGroup : MonoBehaviour
{
    [SerializeField]
    private List<LightningBallEnemy> LightningBallEnemys;
    public bool IsSpawn = false;
    public bool IsReady = false;
    [SerializeField]
    private float Timer;
    public void Spawn()
    {
        IsSpawn = true;
        IsReady = false;
        Timer = 30;

        for (int i = 0; i < LightningBallEnemys.Count; i++)
        {
            LightningBallEnemys[i].Spawn(LightningBallEnemys[i].transform.position);

        }
    }

    public void FixedUpdate()
    {
        if (!IsSpawn)
        {
            Timer -= Time.deltaTime;
            if (Timer <= 0)
            {
                IsReady = true;
            }
        }
    }
}
