/*
 * Fires the Animator's "Play" trigger again and again, each time after a random wait between
 * minRange and maxRange seconds, so the lights flash at uneven intervals.
 */
using UnityEngine;

public class FloatingPoteauLightUnsynchronizer : MonoBehaviour {
    private Animator _Anim;
    public float minRange = 4.0f;
    public float maxRange = 8.0f;

	// Use this for initialization
	void Start () {
        _Anim = GetComponent<Animator>();

        Invoke("LaunchAnim", Random.Range(minRange, maxRange));
	}

    void LaunchAnim()
    {
        // If the object is inactive when the call arrives, no further call is scheduled and the
        // chain stops.
        if(gameObject.activeInHierarchy)
        {
            _Anim.SetTrigger("Play");
            Invoke("LaunchAnim", Random.Range(minRange, maxRange));
        }
    }
}
