/*
 * Hooks for the hurt animator state: entering it makes the EnemyUnit on the animator's parent
 * flash, and leaving it clears that unit's isHurt flag.
 */
using UnityEngine;

public class EnemyHurtAnimation : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        animator.transform.parent.GetComponent<EnemyUnit>().HurtFlash();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.transform.parent.GetComponent<EnemyUnit>().isHurt = false;
    }
}
