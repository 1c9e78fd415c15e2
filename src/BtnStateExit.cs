/*
 * Animator state behaviour that, on leaving its state, sets the Animator integer "State" to the
 * serialized exitInt (default 0); the enter and IK callbacks are empty.
 */
using UnityEngine;

public class BtnStateExit : StateMachineBehaviour
{
    [SerializeField]
    private int exitInt = 0;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("State", exitInt);
    }

    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
