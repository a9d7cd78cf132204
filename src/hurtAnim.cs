/*
 * When the animator leaves the state this is attached to, raises a UI update event for the UnitBe
 * found on the animator's object or its parents.
 */
using UnityEngine;

public class hurtAnim : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Events.Instance.Raise(new OnUpdateUIEvent() { Unit = animator.GetComponentInParent<UnitBe>() });
    }
}
