/*
 * Adds a state-machine layer to CharacterUnit for enemies. Its fields hold the current state, the
 * target, the detection box and wait/action flags, and most virtual methods are empty hooks for
 * concrete enemies. FoundPlayer box-casts ahead along faceDir to pick up the player as target. The
 * Hurt overloads add a floating damage number on top of GameUnit's damage handling. Attack, Jump
 * and Dead are declared new, so which version runs depends on the static type of the reference.
 */
using ZalveTor;
using UnityEngine;

public class EnemyUnit : CharacterUnit
{
    [Header("狀態機是否啟用")]
    [Foldout("狀態機")]
    public bool isEnable;
    [Header("狀態名稱")]
    [Foldout("狀態機")]
    public string curStateName;
    [Foldout("狀態機")]
    public BaseState curState;

    [Foldout("狀態機")]
    public GameUnit target;

    [Header("偵測範圍")]
    [Foldout("狀態機")]
    public Vector2 centerOffset;
    [Foldout("狀態機")]
    public float detectionDistance;

    [Header("等待時間")]
    [Foldout("狀態機")]
    public float waitTimeCounter;
    [Foldout("狀態機")]
    public bool isWait;

    [Header("行為時間")]
    [Foldout("狀態機")]
    public float actionTimeCounter;
    [Foldout("狀態機")]
    public bool isActioning;                                                //行動中

    public override void LookTarget(Vector3 Pos)                         //觀測對象
    {
        // Enemies use the reverse scale convention from PlayerUnit. A target to the right
        // (negative offset) sets scale -1 and faceDir 1, and equal x changes nothing.
        float offsetIndex = this.transform.position.x - Pos.x;
        if (offsetIndex < 0)
        {
            Anim.transform.localScale = new Vector3(-1, 1, 1);
            faceDir = 1;
        }
        else if (offsetIndex > 0)
        {
            Anim.transform.localScale = new Vector3(1, 1, 1);
            faceDir = -1;
        }
    }

    public bool FoundPlayer()                                           //找到玩家
    {
        var orgin = (Vector2)transform.position + centerOffset;
        // The cast box is a fixed one-unit square swept detectionDistance along faceDir, and it
        // only hits colliders on attackLayer.
        var size = Vector2.one;
        var angle = 0.0f;
        var dir = new Vector2(faceDir, 0);
        var hit = Physics2D.BoxCast(orgin, size, angle, dir, detectionDistance, attackLayer);        
        DrawBoxCast(orgin, size, angle, dir, detectionDistance);
        // RaycastHit2D converts to true only when the cast hit a collider.
        bool isFoundTarget = hit;
        if (isFoundTarget)
        {
            // Any hit sets target to PlayerControl's player, not to the collider actually hit. A
            // miss clears target.
            target = PlayerControl.instance.player;
            return isFoundTarget;
        }
        else
        {
            target = null;
            return isFoundTarget;
        }
    }

    private void DrawBoxCast(Vector2 origin, Vector2 boxSize, float angle, Vector2 direction, float distance)   //觀測盒
    {
        // Corners of the start box: for origin (0,0) and size (1,1), point1 is (-0.5,0.5), point2
        // (0.5,0.5), point3 (-0.5,-0.5) and point4 (0.5,-0.5). The angle is not applied.
        Vector2 point1 = origin - new Vector2(boxSize.x / 2, -boxSize.y / 2);
        Vector2 point2 = origin + new Vector2(boxSize.x / 2, boxSize.y / 2);
        Vector2 point3 = origin - new Vector2(boxSize.x / 2, boxSize.y / 2);
        Vector2 point4 = origin + new Vector2(boxSize.x / 2, -boxSize.y / 2);

        // 绘制盒子
        Debug.DrawLine(point1, point2, Color.red);
        Debug.DrawLine(point2, point4, Color.red);
        Debug.DrawLine(point4, point3, Color.red);
        Debug.DrawLine(point3, point1, Color.red);

        // 绘制方向
        Debug.DrawRay(origin, direction * distance, Color.blue);
    }
    public override void Hurt(Attack Attacker)                          //受傷
    {
        if (isDead) return;
        base.Hurt(Attacker);                                            //執行基礎受傷函式
        int Damage = Attacker.damage;
        // The number floats 2 units above the enemy and appears on every call past the dead check,
        // including hits the base drops during invulnerability.
        DamagePool.instance.GetObj().ShowDamage(Damage.ToString(), this.transform.position + new Vector3(0, 2, 0), Color.white);
    }

    public override void Hurt(int Damage)                               //受傷
    {
        if (isDead) return;
        base.Hurt(Damage);

        DamagePool.instance.GetObj().ShowDamage(Damage.ToString(), this.transform.position + new Vector3(0, 2, 0), Color.white);

    }

    public virtual void Idle()                                          //待機
    {

    }

    /// <summary>
    /// new hides CharacterUnit.Attack, so calls made through a CharacterUnit or GameUnit reference
    /// still run the base version.
    /// </summary>
    public new virtual void Attack()                                    //攻擊
    {

    }

    public virtual void Move()                                          //移動
    {

    }
    public new virtual void Jump()                                       //跳躍
    {

    }
    public virtual void Transfer()                                       //傳送
    {

    }

    public virtual void Chase()                                          //追逐
    {

    }

    /// <summary>
    /// When health reaches zero, GameUnit.Hurt's Dead() call resolves to CharacterUnit.Dead, not to
    /// this method or its overrides.
    /// </summary>
    public new virtual void Dead()                                       //死亡
    {

    }

    public virtual void Skill()                                          //技能
    {

    }

    public virtual void Patrol()                                        //巡邏
    {

    }

    public virtual void Weak()                                          //虛弱
    {

    }

    public virtual void Summon()                                        //召喚
    {

    }

    public virtual void UnSummon()                                      //解除召喚
    {

    }
    /// <summary>
    /// AnimationStateListen.AttackOver calls this; it does nothing until a subclass overrides it.
    /// </summary>
    public virtual void SwitchState(NPCState state)                     //轉換狀態
    {

    }

    public virtual void StopAction()                                    //停止行為
    {

    }
}
