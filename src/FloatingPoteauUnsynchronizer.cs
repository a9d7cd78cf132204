/*
 * Restarts layer 0's current Animator state at normalized time "timed", or at a random point
 * between 0 and timed when random is set, so that several objects start out of phase.
 */
using UnityEngine;

public class FloatingPoteauUnsynchronizer : MonoBehaviour {
    private Animator _Anim;
    public bool random = false;
    public float timed = 0.3f;

	// Use this for initialization
	void Start () {
        _Anim = GetComponent<Animator>();

        if (random)
            timed = Random.Range(0.0f, timed);
        _Anim.Play(0, 0, timed);
    }
}
