/*
 * Recycles a list of star Animators. Each star plays "Move" with a random speed, scale and
 * horizontal position. Once its normalized time passes 1, Update rolls new values and restarts the
 * clip from the beginning.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundStarsSpawner : MonoBehaviour {
    
    public float MaxSize = 1f, 
                 MinSize = 0.5f,
                 MaxSpeed = 1.2f,
                 MinSpeed = 0.8f,
                 MinPos = -50f,
                 MaxPos = 50f;

    public List<Animator> Stars = new List<Animator>();

	// Use this for initialization
	void Start () {
	    foreach(Animator Star in Stars)
        {
            Reset(Star);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    foreach(Animator Star in Stars)
        {
            // A normalizedTime above 1 on layer 0 means one full play of the current state has
            // finished.
            if(Star.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
            {
                Reset(Star);
            }
        }
	}

    void Reset(Animator Star)
    {
        Star.speed = Random.Range(MinSpeed, MaxSpeed);

        float size = Random.Range(MinSize, MaxSize);
        Star.transform.localScale = new Vector3(size, size, 1);

        Vector3 pos = Star.transform.position;
        // Only x is randomized, between MinPos and MaxPos; y and z keep their current values.
        Star.transform.position = new Vector3(Random.Range(MinPos, MaxPos), pos.y, pos.z);

        // Restarting at normalized time 0 resets the value that Update tests.
        Star.Play("Move", 0, 0);
    }
}
