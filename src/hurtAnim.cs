using UnityEngine;

public class hurtAnim : StateMachineBehaviour
{
    /// <summary>
    /// On leaving the hurt state, asks the UI to refresh for the UnitBe on this animator's object
    /// or its parents.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnUpdateUIEvent UFA = new OnUpdateUIEvent() { Unit = animator.GetComponentInParent<UnitBe>() };

        Events.Instance.Raise(UFA);
    }
}
