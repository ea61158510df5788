/*
 * Shows or hides this object at start by comparing a fixed progress limit against the saved story
 * progress.
 */
using UnityEngine;

public class ProgressLimit : MonoBehaviour
{
    public int LimitProgress;//進度條件

    public enum Comparison
    {
        GREATER_THAN,//大於
        LESS_THAN,//小於
        EQUAL_TO
    }

    public Comparison m_Comparison;

    public void Start()
    {
        // The limit is the left operand: with GREATER_THAN and a limit of 3, progress 1 keeps the
        // object active and progress 3 hides it.
        this.gameObject.SetActive(CompareNumbers(LimitProgress, PlayerManager.instance.m_Data.Progress, m_Comparison));
    }


    public bool CompareNumbers(int a, int b, Comparison comparison)
    {
        switch (comparison)
        {
            case Comparison.GREATER_THAN:
                return a > b;
            case Comparison.LESS_THAN:
                return a < b;
            case Comparison.EQUAL_TO:
                return a == b;
            default:
                Debug.LogError("Invalid comparison");
                return false;
        }
    }
}
