/*
 * Destroys its own object once checking starts and its audio stops.
 */
using UnityEngine;

public class BankTickSound : MonoBehaviour {
	public bool startChecking=false;
	public void Update() {
		if(startChecking && !audio.isPlaying)
		{
			Destroy(gameObject);
		}
	}
}
