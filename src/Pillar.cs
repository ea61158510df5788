/*
 * An enemy pillar that Show resets and reveals, that plays a destroy sound when it dies, and that
 * Hide deactivates after a delay.
 */
using UnityEngine;
using DG.Tweening;
using ZalveTor;

public class Pillar : EnemyUnit
{
    [SerializeField] LayerMask targetLayer;
    public override void Hurt(Attack Attacker)
    {
        base.Hurt(Attacker);
        
    }

    public override void Dead()
    {
        base.Dead();
        AudioManager.instance.PlaySE("Boss_1_Pillar_Destroy");
    }

    public void Show()
    {
        // Clears the flags and restores full health, so a pillar Fish takes from PillarPool starts
        // fresh.
        isHurt = false;
        isDead = false;
        currentHealth = maxHealth;
        Anim.SetBool("IsDead", false);        
        gameObject.SetActive(true); 
    }


    public void Hide()
    {
        float Value = 0;
        // The float tween only serves as a 1.25-second timer.
        DOTween.To(() => Value, x => Value = x, 1, 1.25f)
            .OnComplete(() => 
            {
                gameObject.SetActive(false);
            });
    }
}
