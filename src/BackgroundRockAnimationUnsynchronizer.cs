/*
 * Starts the "Idle" animation at a random normalized point so that several rocks do not move in
 * step.
 */
using UnityEngine;

public class BackgroundRockAnimationUnsynchronizer : MonoBehaviour {
    private Animator _Anim;

	// Use this for initialization
	void Start () {
        _Anim = GetComponent<Animator>();

        _Anim.Play("Idle", 0, Random.Range(0f, 1f));
	}
}
