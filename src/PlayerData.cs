/*
 * Holds the player's save values. Init resets the flags and both progress counters to -1 but
 * leaves Money unchanged.
 */
using UnityEngine;

[System.Serializable]//這句必須要有
public class PlayerData
{
    public bool IsFristLanguage;
    public bool IsFrist;
    public int Progress;
    public int BossProgress;
    public int Money;
    public bool IsEnd;

    public void Init()
    {
        IsFristLanguage = false;
        IsFrist = true;
        IsEnd = false;
        Progress = -1;
        BossProgress = -1;
    }

}
