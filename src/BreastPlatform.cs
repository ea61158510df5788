/*
 * One tower segment that idles until it is killed and then reports back to its BreastTower. Spawn
 * leaves the position unchanged and only revives the platform with a kinematic body. On death,
 * EnterDead pins the body and enters the dead state, and TerrainHitMove makes the tower advance.
 * The Dead hook hides the platform and unlocks the next one only once ActionOver has cleared
 * isActioning.
 */
using UnityEngine;

public class BreastPlatform : EnemyUnit
{
    [SerializeField] private BreastTower breastTower;
    private IdleState idleState;
    private DeadState deadState;

    public void Awake()
    {
        
        idleState = new IdleState();
        deadState = new DeadState();
        curState = idleState;
        curState.OnEnter(this);
        isActioning = true;
        actionTimeCounter = 2f;
        OnDie.AddListener(EnterDead);
    }

    public void Update()
    {
        if (isEnable)
            curState.LogicUpdate();

    }
    public void FixedUpdate()
    {
        if (isEnable)
            curState.PhysicsUpdate();
    }
    /// <summary>
    /// Pos is ignored here; BreastTower sets the platform positions itself.
    /// </summary>
    public override void Spawn(Vector3 Pos)
    {
        isEnable = true;
        SwitchState(NPCState.Idle);
        rb2D.isKinematic = true;
        isDead = false;
        isHurt = false;
        currentHealth = maxHealth;
    }
    public override void Idle()
    {
        base.Idle();

    }

    public void EnterDead()
    {
        rb2D.isKinematic = true;
        SwitchState(NPCState.Dead);
    }

    public void TerrainHitMove()
    {
        breastTower.OnPlatformDead();
    }

    public void ActionOver()
    {
        isActioning = false;

    }
    public override void Dead()
    {
        base.Dead();
        // While isActioning is still true this hook does nothing, so the platform stays visible
        // until ActionOver runs.
        if (!isActioning)
        {
            isEnable = false;
            breastTower.NextPlatform();
            gameObject.SetActive(false);
        }
    }

    public override void SwitchState(NPCState state)
    {
        BaseState newState = null;
        switch (state)
        {
            case NPCState.Dead:
                newState = deadState;
                break;
            case NPCState.Idle:
                newState = idleState;
                break;
        }
        curState.OnExit();
        curState = newState;
        curState.OnEnter(this);
    }
}
