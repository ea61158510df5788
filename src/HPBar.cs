/*
 * Shows an HP ratio as the fill amount of a UI Image, either at once or tweened over a duration
 * with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HPBar : MonoBehaviour
{
    [SerializeField]private Image Hp_Bar;
    public void SetHP(int HP, int MaxHP)
    {
        float Value = 0;
        // HP 0 gives an empty bar without dividing; otherwise 30 of 120, for example, fills a
        // quarter.
        if (HP == 0)
        {
            Value = 0;
        }
        else
        {
            Value = (float)HP / (float)MaxHP;
        }
        Hp_Bar.fillAmount = Value;
    }

    public void SetDoTweenHP(int HP,int MaxHP,float Duration)
    {
        float Value = (float)HP / (float)MaxHP;
        print("HP:" + HP.ToString());
        print("MaxHP:" + MaxHP.ToString());
        print("SetDoTweenHP:" + Value.ToString());
        Hp_Bar.DOFillAmount(Value, Duration);
    }
}
