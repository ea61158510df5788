/*
 * Copies the player unit's movement and combat state into Animator parameters every frame. It also
 * has small methods that fire animator triggers, switch the attack hit area on and off, and play
 * named sound effects through AudioManager. The Animator and the state flags both come from the
 * assigned PlayerUnit, so that reference must be set before Awake runs.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    [SerializeField]
    Material mat;

    Animator anim;

    [SerializeField]
    PlayerUnit player;

    [SerializeField]
    GameObject AttackArea;

    private void Awake()
    {
        // The Animator is taken from the player unit, not from this object, so every parameter
        // below goes to that unit's animator.
        anim = player.Anim;
        // Copies the serialized material's properties onto the renderer's material once at
        // startup.
        player.m_Render.material.CopyPropertiesFromMaterial(mat);
    }

    private void Update()
    {
        SetAnimation();
    }

    public void SetAnimation()
    {
        // Horizontal speed is sent as an absolute value, so -3 and 3 both give 3. Vertical
        // velocity keeps its sign, so rising and falling stay distinct.
        anim.SetFloat("velocityX", Mathf.Abs(player.rb2D.velocity.x));
        anim.SetFloat("velocityY", player.rb2D.velocity.y);
        anim.SetBool("IsGround", player.physicsCheck.IsGround);
        anim.SetBool("IsDead", player.isDead);
        anim.SetBool("IsAttack", player.isAttack);
        anim.SetBool("IsFrozen", player.isFrozen);
        anim.SetBool("IsRush", player.isRush);
        anim.SetInteger("CurArm", player.curArm);
    }

    public void PlayHurt()
    {
        anim.SetTrigger("Hurt");
    }

    public void PlayAttack()
    {
        print("攻擊");
        anim.SetTrigger("Attack");
    }

    /// <summary>
    /// The attack area stays active until HideAttackArea is called.
    /// </summary>
    public void ShowAttackArea()
    {
        AttackArea.SetActive(true);
    }

    public void HideAttackArea()
    {
        AttackArea.SetActive(false);
    }

    //腳色SE
    #region 腳色SE_0
    //攻擊
    public void Arm_0_Atk_0_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_rosary_attack");
    }
    public void Arm_0_Atk_1_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_rosary_attack");
    }
    public void Arm_0_Atk_2_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_Rosary_upward_attack");
    }
    public void Arm_0_Atk_3_SE()
    {
        // Arm_2_Atk_2_SE plays this same clip, and Arm_0_Atk_0 and Arm_0_Atk_1 also share one
        // clip.
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_scepter_down");
    }
    public void Arm_0_Atk_4_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_rosary_attack_ed");
    }
    #endregion
    #region 腳色SE_1
    public void Arm_1_Atk_0_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_Incense_Burner_Attack_1");
    }
    public void Arm_1_Atk_1_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_Incense_Burner_Attack_2");
    }
    #endregion
    #region 腳色SE_2
    public void Arm_2_Atk_0_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_scepter_left");
    }
    public void Arm_2_Atk_1_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_scepter_right");
    }
    public void Arm_2_Atk_2_SE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_scepter_down");
    }
    #endregion
    public void WalkSE_0()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE-1_Walk_1");
    }
    public void WalkSE_1()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE-1_Walk_2");
    }
    public void JumpSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_Jump");
    }

    public void RushSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_Glide");
    }

    public void LandSE()
    {
        ZalveTor.AudioManager.instance.PlaySE("SE_AB_Fall");
    }
}
