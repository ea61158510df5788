using UnityEngine;

public class AnimationFinish : StateMachineBehaviour
{
    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Checks the animator's own object first, then its parents, so the behaviour works whether
        // the Animator sits on the enemy root or on a child.
        EnemyUnit Enemy = animator.transform.GetComponent<EnemyUnit>();
        if (Enemy == null)
        {
            Enemy = animator.transform.GetComponentInParent<EnemyUnit>();
        }
        Enemy.isActioning = false;
    }
}
