/*
 * Jitters the camera around the position it had when the shake began, for duration seconds, then
 * returns it there; each step goes through CameraController.ShakeMove, which ignores
 * FreezeMovement.
 */
using System.Collections;
using UnityEngine;

public class ShakeEffect : MonoBehaviour {

	public float magnitude = 0.15f;
	public float duration = 0.2f;

	public void Shake(float attackPower = 1.0f)
	{
		// Started by name, so the same name string can stop it.
		StartCoroutine("c_Shake", attackPower);
	}

	/// <summary>
	/// The damper stays at 1 for the first 75 % of the duration and then falls linearly to 0,
	/// e.g. 0.5 at 87.5 %.
	/// </summary>
	IEnumerator c_Shake(float attackPower)
	{
		float elapsed = 0f;

		Vector3 originalCamPos = Camera.main.transform.position;

		while (elapsed < duration)
		{

			elapsed += Time.deltaTime;          

			float percentComplete = elapsed / duration;         
			float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);

			// Offsets lie in [-attackPower, attackPower] and are then scaled by magnitude and
			// damper; e.g. power 1 and magnitude 0.15 give at most ±0.15.
			float x = Random.value * (attackPower * 2f) - attackPower;
			float y = Random.value * (attackPower * 2f) - attackPower;

			x *= magnitude * damper;
			y *= magnitude * damper;

			// A time of 0 makes each step a single jump; a non-forced move is dropped while
			// another move holds the lock.
			MonoSingleton<CameraController>.Instance.ShakeMove(new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z), 0, 0, false);

			yield return null;
		}

		MonoSingleton<CameraController>.Instance.ShakeMove(originalCamPos, 0, 0, false);
	}
}
