/*
 * Starts looping playback of a MovieTexture shown by this object's RawImage; other textures are
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovieTexturePlayer : MonoBehaviour {

    void Start() {
        Play();
    }

    public void Play() {
        RawImage img = GetComponent<RawImage>();
        MovieTexture movieTexture = img.mainTexture as MovieTexture;

        if (movieTexture != null) {
            movieTexture.loop = true;
            movieTexture.Play();
        }
    }
}
