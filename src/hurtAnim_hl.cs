/*
 * An Animator state behaviour with no overrides, so it adds nothing to its state beyond the
 * StateMachineBehaviour defaults.
 */
using UnityEngine;

public class hurtAnim_hl : StateMachineBehaviour
{
}
