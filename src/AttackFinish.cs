using UnityEngine;

public class AttackFinish : StateMachineBehaviour
{
    
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
        // Clears the attack flag when the attack state is exited, so the unit can act again. The
        // PlayerUnit may be on the animator's object or on any parent.
        animator.GetComponentInParent<PlayerUnit>().isAttack = false;
    }
}
