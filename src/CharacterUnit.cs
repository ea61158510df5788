/*
 * Adds movement, combat and status behaviour for characters on top of GameUnit. Move and FlyMove
 * drive the rigidbody and flip the animator's scale to match faceDir, and Jump and Attack check
 * PhysicsCheck's ground test. The Hurt override adds knockback after the base damage logic, and
 * the reaction-time overrides briefly slow the animator through a DOTween sequence. Rush, Rushing,
 * RushOver, ChangeArm and LookTarget are empty hooks for subclasses. OnAttack, OnSkillUsed and
 * OnInteract let other components react without holding references to this class.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(PhysicsCheck))]                                  //腳本生成時同步生成component，功能類似addcomponent
public class CharacterUnit : GameUnit            //角色
{
    [Header("角色動畫")]
    [Foldout("角色資訊")]
    public Animator Anim;
    [Header("移動參數")]
    [Foldout("角色資訊")]
    public float walkSpeed;
    [Foldout("角色資訊")]
    public float runSpeed;
    [Foldout("角色資訊")]
    public float curSpeed;
    [Foldout("角色資訊")]
    public float rushTimer;                                                       //衝刺時間

    [Header("行為力道")]
    [Foldout("角色資訊")]
    public float rushForce = 20;                                                        //衝刺力量
    [Foldout("角色資訊")]
    public float jumpForce = 15;
    [Foldout("角色資訊")]
    public float hurtForce = 10;

    [Header("狀態效果")]
    [Foldout("角色資訊")]
    public bool isPoisoned;                                                      //毒
    [Foldout("角色資訊")]
    public bool isFrozen;                                                        //凍結
    [Foldout("角色資訊")]
    public bool isRush;
    [Foldout("角色資訊")]
    public bool isAttack;                                                        //攻擊判定
    [Header("面向方向")]
    [Foldout("角色資訊")]
    public int faceDir = 1;                                                              //面相方向
    [Header("攻擊目標層")]
    [Foldout("角色資訊")]
    public LayerMask attackLayer;
    [Header("物理偵測")]
    [Foldout("角色資訊")]
    public PhysicsCheck physicsCheck;
    [Foldout("事件")]
    public UnityEvent OnAttack;
    [Foldout("事件")]
    public UnityEvent OnSkillUsed;
    [Foldout("事件")]
    public UnityEvent OnInteract;                                   
    public Tweener rush_Tweener;

    public override void Spawn(Vector3 Pos)
    {
        base.Spawn(Pos);                                                           //角色生成
        // Jump, Attack and subclass ground checks read physicsCheck, so Spawn must run before them
        // unless the field is set in the inspector.
        physicsCheck = GetComponent<PhysicsCheck>();
    }
    public virtual void ChangeArm(int Index)                              //變更武器
    {

    }

    public void FlyMove(Vector2 inputDirection)                         //飛行移動
    {
        // A kinematic body ignores gravity and forces. Nothing in this class switches kinematic
        // off again, so Move and Jump after flying depend on other code restoring it.
        rb2D.isKinematic = true;
        // Writes position directly, so this is a per-frame displacement: at curSpeed 5 and a 0.02
        // s frame the body shifts 0.1 units. Vertical position is never touched.
        rb2D.position += new Vector2(inputDirection.x * curSpeed * Time.deltaTime, 0);           //2D平台移動
        
        // Zero input leaves the facing and scale as they were.
        if (inputDirection.x > 0)
        {
            Anim.transform.localScale = new Vector3(1, 1, 1);
            faceDir = 1;
        }
        else if (inputDirection.x < 0)
        {
            Anim.transform.localScale = new Vector3(-1, 1, 1);
            faceDir = -1;
        }
    }
    public void Move(Vector2 inputDirection)                            //一般移動
    {
        // Only x is replaced, so gravity and jump velocity carry on in y. Speed is scaled by
        // deltaTime here even though it is a velocity: curSpeed 300 at 0.02 s gives 6 units per
        // second.
        rb2D.velocity = new Vector2(inputDirection.x * curSpeed * Time.deltaTime, rb2D.velocity.y);    //2D平台移動

        if (inputDirection.x > 0)
        {
            Anim.transform.localScale = new Vector3(1, 1, 1);
            faceDir = 1;
        }
        else if (inputDirection.x < 0)
        {
            Anim.transform.localScale = new Vector3(-1, 1, 1);
            faceDir = -1;
        }
    }

    public void Jump()                                                  //跳躍
    {
        if (physicsCheck.IsGround)
        {
            // Clearing vertical velocity first gives every jump the same height, whether the body
            // was rising or falling.
            rb2D.velocity = new Vector2(rb2D.velocity.x, 0);
            rb2D.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);
        }
    }
    public void Attack()                                                //攻擊
    {
        OnAttack.Invoke();
        Debug.Log("Attack");
        isAttack = true;
        if (physicsCheck.IsGround)                                      //如果在平台則歸零
        {
            // A grounded attack stops horizontal motion, while an airborne attack keeps its
            // momentum.
            rb2D.velocity = new Vector2(0, rb2D.velocity.y);
        }
    }

    public override void Hurt(Attack Attacker)                          //受傷
    {
        base.Hurt(Attacker);                                            //執行基礎受傷函式
        isHurt = true;
        rb2D.Sleep();
        // Knockback points away from the attacker along a 45° diagonal. An attacker on the left
        // gives (1,1) normalized, about (0.71, 0.71), times hurtForce; equal x counts as -1.
        Vector2 dir = new Vector2((transform.position.x - Attacker.transform.position.x) > 0 ? 1 : -1, 1).normalized;
        rb2D.AddForce(dir * hurtForce, ForceMode2D.Impulse);           
    }
    public override void HurtReactionTime()                            //受傷硬直時間
    {
        base.HurtReactionTime();
        ReactionTime = 0.15f;
        // Killing the previous sequence lets a new hit restart the slowdown, so two sequences
        // never write Anim.speed at once.
        ReactionTimeAction.Kill();
        ReactionTimeAction = DOTween.Sequence();
        // Zero-duration tweens act as instant sets: animator speed drops to 0.1, holds for 0.15 s,
        // then returns to 1.
        ReactionTimeAction.Append(DOTween.To(() => Anim.speed, x => Anim.speed = x, 0.1f, 0f));
        ReactionTimeAction.AppendInterval(ReactionTime).Append(DOTween.To(() => Anim.speed, x => Anim.speed = x, 1f, 0f));
        ReactionTimeAction.Play();
    }
    public override void AttackReactionTime()                            //攻擊硬直時間
    {
        base.AttackReactionTime();
        // This is the same animator slowdown as HurtReactionTime, and both write the shared
        // ReactionTime and ReactionTimeAction.
        ReactionTime = 0.15f;
        ReactionTimeAction.Kill();
        ReactionTimeAction = DOTween.Sequence();
        ReactionTimeAction.Append(DOTween.To(() => Anim.speed, x => Anim.speed = x, 0.1f, 0f));
        ReactionTimeAction.AppendInterval(ReactionTime).Append(DOTween.To(() => Anim.speed, x => Anim.speed = x, 1f, 0f));
        ReactionTimeAction.Play();
    }
    public override void Dead()
    {
        base.Dead();
        // Besides the base sound and OnDie, this drives the animator's IsDead parameter.
        Anim.SetBool("IsDead", true);
    }
    public virtual void Rush()                                          //衝刺
    {

    }
    public virtual void Rushing()                                       //衝刺中
    {

    }
    public virtual void RushOver()                                        //衝刺結束
    {

    }
    public virtual void LookTarget(Vector3 Pos)                         //觀測對象
    {

    }
    public virtual void Frozen()                                        //冰凍
    {
        isFrozen = true;
    }
    public virtual void UnFrozen()                                      //解除冰凍
    {
        isFrozen = false;
    }
    public void UseSkill()                                              //使用技能
    {
        OnSkillUsed.Invoke();
    }
    public void Interact()                                              //互動
    {
        OnInteract.Invoke();
    }
}
