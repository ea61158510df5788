/*
 * Relays animation-event calls from a child animator object to the parent EnemyUnit: it sets the
 * enemy's flags, turns the attack hitbox on and off, and forwards summon and state requests.
 */
using UnityEngine;

public class AnimationStateListen : MonoBehaviour
{
    [SerializeField]EnemyUnit enemy;
    [SerializeField] GameObject AttackArea;
    public void Awake()
    {
        // The enemy is looked up through the parents at Awake, so this must sit on the EnemyUnit's
        // object or one of its children. Any value set in the inspector is overwritten.
        enemy = gameObject.GetComponentInParent<EnemyUnit>();
    }
    public void AttackStart()
    {


    }

    public void AttackOver()
    {
        // Ending an attack always sends the enemy back to Idle before it raises isWait.
        enemy.SwitchState(NPCState.Idle);
        enemy.isWait = true;
    }

    public void ShowAttackArea()                                // 顯示攻擊區
    {
        AttackArea.SetActive(true);
    }
    public void HideAttackArea()                               // 關閉攻擊區
    {
        AttackArea.SetActive(false);
    }

    public void DeadOver()
    {
        // The enemy object is deactivated, not destroyed.
        enemy.gameObject.SetActive(false);
    }
    public void ActionStart()
    {
        enemy.isActioning = true;
    }
    public void ActionOver()
    {
        enemy.isActioning = false;
    }
    public void Summon()
    {
        enemy.Summon();

    }
    public void UnSummon()
    {
        enemy.UnSummon();
    }

    public void SetEnable()
    {
        enemy.isEnable = true;
    }
    
    public void UnEnable()
    {
        enemy.isEnable = false;
    }
}
