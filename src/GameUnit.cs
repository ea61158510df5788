/*
 * Base for anything with health. Spawn resets health and fetches the rigidbody, the two Hurt
 * overloads apply damage behind a timed invulnerability window, and Dead plays a sound and raises
 * OnDie once. Sounds are picked at random from per-unit clip lists and played by clip name through
 * AudioManager. Subclasses extend these virtual methods, usually calling the base version.
 */
using Cinemachine;
using DG.Tweening;
using ZalveTor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameUnit : MonoBehaviour                                           //遊戲單位
{
    [Header("物理鋼體")]
    [Foldout("角色資訊")]
    public Rigidbody2D rb2D;

    [Header("圖片Renderer")]
    [Foldout("角色資訊")]
    public SpriteRenderer m_Render;

    [Header("角色名稱")]
    [Foldout("角色資訊")]
    public int characterName;

    [Header("角色介紹")]
    [Foldout("角色資訊")]
    public string characterInfo;

    [Header("基本屬性")]
    [Foldout("角色資訊")]
    public int maxHealth;
    [Foldout("角色資訊")]
    public int currentHealth;
    [Foldout("角色資訊")]
    public bool isHurt;
    [Foldout("角色資訊")]
    public bool isDead;

    [Header("無敵狀態")]
    [Foldout("角色資訊")]
    public float invulnerabilityDuration;
    [Foldout("角色資訊")]
    public bool isInvulnerable;

    [Foldout("音效")]
    public List<AudioClip> spawnSoundEffects;
    [Foldout("音效")]
    public List<AudioClip> hurtSoundEffects;
    [Foldout("音效")]
    public List<AudioClip> deathSoundEffects;

    [Foldout("事件")]
    public UnityEvent OnDie = new UnityEvent();
    [Foldout("事件")]
    public UnityEvent<Transform> OnTakeDamage;
    /// <summary>
    /// Subclasses replace this shared sequence in their reaction-time overrides.
    /// </summary>
    public Sequence ReactionTimeAction;
    public float ReactionTime = 0.03f;

    public virtual void Spawn(Vector3 Pos)                              //生成
    {
        currentHealth = maxHealth;
        rb2D = GetComponent<Rigidbody2D>();
        // An empty list plays nothing. Int Random.Range excludes its upper bound, so Index always
        // falls inside the list.
        if (spawnSoundEffects.Count > 0)
        {
            int Index = Random.Range(0, spawnSoundEffects.Count);
            string audioClipName = spawnSoundEffects[Index].name;
            AudioManager.instance.PlaySE(audioClipName);
        }
    }
    public virtual void Hurt(Attack Attacker)                                   //受傷
    {
        // A hit during the window is dropped entirely, with no damage, flash or sound.
        if (!isInvulnerable)
        {
            isInvulnerable = true;
            var Value = 0.0f;
            // The tween on a throwaway local is only a timer, clearing the flag
            // invulnerabilityDuration seconds later.
            DOTween.To(() => Value, x => Value = x, 1, invulnerabilityDuration).OnComplete(() => { isInvulnerable = false; });
            // The Attack overload flashes the sprite, while the int overload triggers
            // HurtReactionTime instead; neither overload does both.
            HurtFlash();
            // Example: 10 health minus 4 damage leaves 6 and plays a hurt sound, and a later
            // 6-damage hit leaves 0 and calls Dead with no hurt sound.
            currentHealth -= Attacker.damage;
            if (currentHealth <= 0)
            {
                Dead();
            } else
            {
                if (hurtSoundEffects.Count > 0)
                {
                    int Index = Random.Range(0, hurtSoundEffects.Count);
                    string audioClipName = hurtSoundEffects[Index].name;
                    AudioManager.instance.PlaySE(audioClipName);
                }
            }
        }       
    }

    public virtual void Hurt(int Damage)                                   //受傷
    {
        if (!isInvulnerable)
        {
            isInvulnerable = true;
            var Value = 0.0f;
            DOTween.To(() => Value, x => Value = x, 1, invulnerabilityDuration).OnComplete(() => { isInvulnerable = false; });
            HurtReactionTime();
            currentHealth -= Damage;
            if (currentHealth <= 0)
            {
                Dead();
            }
            else
            {
                if (hurtSoundEffects.Count > 0)
                {
                    int Index = Random.Range(0, hurtSoundEffects.Count);
                    string audioClipName = hurtSoundEffects[Index].name;
                    AudioManager.instance.PlaySE(audioClipName);
                }
            }
        }
    }

    public virtual void HurtFlash()                                            //受傷閃
    {
        // The material must expose _Brightness. It jumps to 1 and then tweens down to 0.5 over
        // 0.25 s.
        m_Render.material.SetFloat("_Brightness", 1);
        m_Render.material.DOFloat(0.5f, "_Brightness", 0.25f);
    }

    public virtual void HurtReactionTime()                                      //受傷硬直
    {
        print("觸發受傷硬直");
    }

    public virtual void AttackReactionTime()                                    //攻擊硬直
    {
        print("觸發攻擊硬直");
    }

    public virtual void Dead()                                                  //死亡
    {
        // The death sound plays on every call, but isDead makes OnDie fire only once.
        if(deathSoundEffects.Count > 0)
        {
            int Index = Random.Range(0, deathSoundEffects.Count);
            string audioClipName = deathSoundEffects[Index].name;
            AudioManager.instance.PlaySE(audioClipName);
        }
        if(!isDead)
        {
            isDead = true;
            OnDie.Invoke();
        }
    }

    public virtual void DestroyUnit()                                           //銷毀
    {
        Debug.Log($"{characterName} has been destroyed!");
    }
}
