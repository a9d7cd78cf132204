/*
 * Gives each child Animator its own endless coroutine, which waits a random number of whole
 * seconds and then fires "Blink", so the stars twinkle out of step.
 */
using UnityEngine;
using System.Collections;

public class BackgroundStarsBlinker : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Animator[] stars = GetComponentsInChildren<Animator>();

        for(int i = 0; i < stars.Length; ++i)
            StartCoroutine("Blink", stars[i]);
    }

    IEnumerator Blink(Animator anim)
    {
        while(true)
        {
            // The int overload of Random.Range excludes its maximum, so each wait is between 0 and
            // 9 seconds.
            yield return new WaitForSeconds(Random.Range(0, 10));
            anim.SetTrigger("Blink");
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
