/*
 * Drives a fish enemy through a repeating cycle of states. Transfer teleports it to a random point
 * and starts a 3-second wait. Idle counts that wait down, then turns the fish toward the target
 * and switches to Attack. Attack swims forward and spawns a pillar once the fish drops below y =
 * -4, then hands back to Transfer. Update and FixedUpdate forward to the current state only while
 * isEnable is true.
 */
using UnityEngine;
using ZalveTor;
using DG.Tweening;

[System.Serializable]
public class Fish : EnemyUnit
{
    [SerializeField] private float Speed;    

    private IdleState idleState;
    private AttackState attackState;
    private DeadState deadState;
    private TransferState transferState;



    #region Unity Functions
    public void Awake()
    {
        attackState = new AttackState();
        idleState = new IdleState();
        deadState = new DeadState();
        transferState = new TransferState();

        // curState has to be set before anything calls SwitchState, because SwitchState always
        // calls OnExit on the current state first.
        curState = transferState;
        curState.OnEnter(this);
    }

    

    /// <summary>
    /// Clears the animator flags and rotation left over from earlier use, then restarts the cycle
    /// at Transfer.
    /// </summary>
    public void Init(GameUnit targetobj)
    {
        target = targetobj;
        transform.rotation = Quaternion.identity;
        isEnable = true;
        Anim.SetBool("IsAttack", false);
        Anim.SetBool("IsTransfer", false);
        Anim.SetBool("IsIdle",false);
        SwitchState(NPCState.Transfer);
    }

    public void Update()
    {
        if (isEnable)
        {
            curState.LogicUpdate();
        }
    }

    public void FixedUpdate()
    {
        
        if (isEnable)
        {
            curState.PhysicsUpdate();
        }
        
    }
    #endregion
    #region MyRegion
    public override void Idle()
    {
        // While waiting, the attack animation flag is already on. The countdown only clears
        // isWait, so the aiming branch runs on the next frame.
        if(isWait)
        {
            Anim.SetBool("IsAttack", true);
            waitTimeCounter -= Time.deltaTime;
            if(waitTimeCounter <= 0)
            {
                isWait = false;
                return;
            }
        }
        else
        {
            Vector3 diff = target.transform.position - transform.position;
            // Atan2 measures from +x, but the fish moves along transform.up, so 90 is subtracted.
            // For a target straight below, diff (0,-1) gives -90, then -180, which points up along
            // world down.
            var rotAngle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, rotAngle-90);
            SwitchState(NPCState.Attack);
        }

    }

    public override void Attack()
    {
        if (isActioning)
        {
            transform.position += transform.up * Speed * Time.deltaTime;
            // The pillar is placed at the fish's x with y fixed at -2, and it is added to the
            // pool's Pillars list.
            if (transform.position.y < -4)
            {
                isActioning = false;
                var Obj = PillarPool.instance.GetObj();
                Obj.transform.position = new Vector3(transform.position.x, -2, 0);
                Obj.Show();
                PillarPool.instance.Pillars.Add(Obj);
                AudioManager.instance.PlaySE("Boss_1_Pillar_Spawn");
            }
            // These bounds match the x range used in Transfer, so a fish that swims sideways out
            // of its spawn band also ends the attack.
            if (transform.position.x < -7 || transform.position.x > 14)
            {
                isActioning = false;
                return;
            }
        }
        else
        {
            SwitchState(NPCState.Transfer);
        }

    }

    public override void Transfer()
    {
        print("Transfer");
        rb2D.isKinematic = true;
        Vector2 xRange = new Vector2(-7f, 14f);
        Vector2 yRange = new Vector2(0f, 1.7f);

        // Both bounds come from the ranges above, and z becomes 0 because only x and y are given.
        transform.position = new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x,yRange.y));
      
        waitTimeCounter = 3;
        isWait = true;
        SwitchState(NPCState.Idle);
    }

    public override void Dead()
    {
        base.Dead();
    }

    /// <summary>
    /// Chase and any unlisted value map to null. Every switch into Attack plays the hit sound
    /// before the old state exits.
    /// </summary>
    public override void SwitchState(NPCState state)
    {
        BaseState newState = state switch
        {
            NPCState.Attack => attackState,
            NPCState.Chase => null,            
            NPCState.Dead => deadState,
            NPCState.Idle => idleState,
            NPCState.Transfer => transferState,
            _ => null
        };

        if(state == NPCState.Attack)
        {
            print("切換成Attack");
            AudioManager.instance.PlaySE("Boss_1_Fish_Hit");
        }

        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }
    #endregion
}
