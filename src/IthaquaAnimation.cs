/*
 * Receives animation events for the boss. Movement events call the matching Ithaqua methods, sound
 * events play fixed clips through the audio manager, and two events toggle a hit area.
 */
using UnityEngine;

public class IthaquaAnimation : MonoBehaviour
{
    [SerializeField] Ithaqua ithaqua;
    [SerializeField] GameObject AttackArea;

    public void Rush()
    {
        ithaqua.Rush();
    }

    public void Dodge()
    {
        ithaqua.Dodge();
    }

    public void Thrust()
    {
        ithaqua.Thrust();
    }


    #region 各種音效
    /// <summary>
    /// Each method plays one named clip, and the name must match a clip the audio manager can find.
    /// </summary>
    public void AttackSE_A_0()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_A_0");
    }
    public void AttackSE_A_1()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_A_1");
    }
    public void AttackSE_A_2()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_A_2");
    }
    public void AttackSE_A_3()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_A_3");
    }
    public void AttackSE_A_4()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_A_4");
    }
    public void AttackSE_A_5()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_A_5");
    }

    public void AttackSE_B_0()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_B_0");
    }

    public void AttackSE_C_0()
    {
        ZalveTor.AudioManager.instance.PlaySE("Boss_2_Attack_C_0");
    }
    #endregion

    public void JumpToTargetPosition()
    {
        ithaqua.JumpToTargetPosition();
    }

    /// <summary>
    /// Toggles the hit area assigned to this component's AttackArea field, with the timing set by
    /// the animation.
    /// </summary>
    public void ShowAttackArea()
    {
        AttackArea.SetActive(true);
    }

    public void HideAttackArea()
    {
        AttackArea.SetActive(false);
    }
}
