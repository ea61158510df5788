/*
 * Player-specific behaviour on CharacterUnit. Switching weapons sets the attack damage from a
 * per-weapon list, and Rush starts an invulnerable dash whose slowdown runs each fixed step from a
 * DOTween tweener. Freezing turns input off through PlayerControl. Hits show red damage numbers,
 * trigger the Hurt animation and update the HP bar, and death disables input and reports a loss to
 * GameManager.
 */
using Cinemachine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using ZalveTor;

[RequireComponent(typeof(TrailRenderer))]
public class PlayerUnit : CharacterUnit                                 //玩家單位          
{
    [SerializeField]
    private PlayerControl control;
    [SerializeField]
    private List<int> Damage_List = new List<int>();
    public int curArm = 0;
    public TrailRenderer trailRenderer;

    [SerializeField]
    private Attack m_Attack;

    public override void LookTarget(Vector3 Pos)                         //觀測對象
    {
        float offsetIndex = this.transform.position.x - Pos.x;
        // The player's scale convention is the reverse of EnemyUnit's: a target on the left
        // (positive offset) gives scale 1 and faceDir 1.
        if (offsetIndex > 0)
        {
            Anim.transform.localScale = new Vector3(1, 1, 1);
            faceDir = 1;
        }
        else if (offsetIndex < 0)
        {
            Anim.transform.localScale = new Vector3(-1, 1, 1);
            faceDir = -1;
        }
    }
    public override void ChangeArm(int Index)                              //變更武器
    {
        // A switch made in the air is ignored completely, with no hop or sound.
        if (!physicsCheck.IsGround) return;
        curArm = Index;
        // A negative index is still stored in curArm but leaves damage and the GameManager weapon
        // unchanged; an index past the end of Damage_List throws.
        if(Index >= 0)
        {
            m_Attack.damage = Damage_List[Index];
            GameManager.instance?.ChangeWeapon(curArm);
        }
        rb2D.Sleep();
        rb2D.AddForce(transform.up * 5, ForceMode2D.Impulse);

        AudioManager.instance.PlaySE("SE_AB_Change_weapons");
    }

    public override void Rush()                                         //衝刺
    {
        base.Rush();
        // The dash needs ground contact and none of the rush, hurt, attack or frozen flags set.
        if (!physicsCheck.IsGround) return;
        if (isRush || isHurt || isAttack || isFrozen)
        {
            return;
        }

        isRush = true;
        trailRenderer.enabled = true;
        // GameUnit.Hurt ignores hits while this flag is set, so the dash grants immunity until
        // Rushing clears it.
        isInvulnerable = true;
        rb2D.Sleep();
        rb2D.AddForce(new Vector3(faceDir, 0, 0) * rushForce, ForceMode2D.Impulse);
        // rushTimer starts at 1 and serves both as the tween duration in seconds and as the Lerp
        // factor in Rushing.
        rushTimer = 1;
        float from = rushTimer;


        float Value = 0.0f;
        // The tween runs on fixed updates, independent of timeScale, so Rushing runs every physics
        // step. RushOver follows after 1 s unless the tween is killed first.
        rush_Tweener = DOTween.To(() => Value, x => Value = x, 1, from).SetUpdate(UpdateType.Fixed, true).OnUpdate(() =>
        {
            Rushing();
        }).OnComplete(() =>
        {
            RushOver();
        });
    }

    public override void Rushing()                                      //衝刺中
    {
        if (isRush)
        {
            float Velocity = rb2D.velocity.x;
            if (physicsCheck.IsGround)
            {
                // Each grounded step scales velocity by rushTimer and then lowers it by a quarter
                // of the step. With 0.02 s steps the factors run 1, 0.995, 0.99, and so on,
                // compounding the slowdown.
                Velocity = Mathf.Lerp(0.0f, Velocity, rushTimer);
                rushTimer -= Time.deltaTime * 0.25f;
                rb2D.velocity = new Vector2(Velocity, rb2D.velocity.y);
                if (Mathf.Abs(rb2D.velocity.x) < 5)
                {
                    isRush = false;
                    trailRenderer.enabled = false;
                    isInvulnerable = false;           
                    // Kill skips OnComplete, so this branch resets the flags and trail that
                    // RushOver would reset.
                    rush_Tweener.Kill();
                }              
            }
            else
            {
                Velocity = Mathf.Lerp(0.0f, Velocity, rushTimer);
                // Once airborne, the factor is pinned at 0.98, so horizontal speed loses 2% per
                // step, and invulnerability ends at once.
                rushTimer = 0.98f;
                isInvulnerable = false;
                rb2D.velocity = new Vector2(Velocity, rb2D.velocity.y);
            }
        }
    }

    public override void Frozen()                                       //冰凍
    {
        base.Frozen();
        control.inputControl.Disable();
    }

    public override void UnFrozen()                                     //解凍
    {
        base.UnFrozen();
        // base.UnFrozen has already cleared isFrozen, but a dead player's input stays disabled.
        if (isDead) return;
        control.inputControl.Enable();
        print("UnFrozen");
    }

    public override void RushOver()                                              //衝刺結束
    {
        isRush = false;
        trailRenderer.enabled = false;
    }

    public override void HurtFlash()                                     //受傷閃
    {
        base.HurtFlash();
        // Each hit accepted through the Attack overload also shakes the camera.
        CameraControl.instance.Shake();
    }

    public override void Hurt(Attack Attacker)                          //受傷
    {
        if (isDead) return;
        base.Hurt(Attacker);                                            //執行基礎受傷函式
        int Damage = Attacker.damage;
        Color damageColor = Color.red;
        // The number is drawn even when base.Hurt dropped the hit because of invulnerability.
        DamagePool.instance.GetObj().ShowDamage(Damage.ToString(), this.transform.position + new Vector3(0, 2, 0), damageColor);
        
        Anim.SetTrigger("Hurt");
        // The HP bar tweens to the new health over 0.5 s.
        GameManager.instance.Player_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }
    public override void Hurt(int Damage)                                     //受傷重載
    {
        if (isDead) return;
        Color damageColor = Color.red;
        DamagePool.instance.GetObj().ShowDamage(Damage.ToString(), this.transform.position + new Vector3(0, 2, 0), damageColor);

        // In this overload the number and animation come before base.Hurt, so they play whether or
        // not the hit lands.
        Anim.SetTrigger("Hurt");
        base.Hurt(Damage);
        GameManager.instance.Player_HP.SetDoTweenHP(currentHealth, maxHealth, 0.5f);
    }
    public override void Dead()                                         //死亡
    {
        base.Dead();
        print("死亡關閉操作");
        // Input is disabled through the PlayerControl singleton here, while Frozen uses the
        // serialized control field.
        PlayerControl.instance.inputControl.Disable();
        GameManager.instance.Lose();
    }
}
