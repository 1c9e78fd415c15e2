/*
 * Animator state behaviour that, when its state is left, writes the serialized exitInt into the
 * Animator integer parameter "Skill"; the enter and IK callbacks do nothing.
 */
using UnityEngine;

public class ActorSkillEnd : StateMachineBehaviour
{
    [SerializeField]
    private int exitInt = 0;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("Skill", exitInt);
    }

    public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }
}
