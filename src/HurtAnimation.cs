using UnityEngine;

public class HurtAnimation : StateMachineBehaviour
{
    
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        

        // Clears the hurt flag on exit. PlayerUnit must be on the animator's direct parent, or
        // this lookup finds nothing.
        animator.transform.parent.GetComponent<PlayerUnit>().isHurt = false;
    }
}
