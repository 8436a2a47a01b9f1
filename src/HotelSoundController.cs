/*
 * Plays the object's assigned AudioSource clip as a one-shot when PlaySound is called, so repeated
 * calls can overlap.
 */
using UnityEngine;

public class HotelSoundController : MonoBehaviour {

	public void PlaySound() {
		audio.PlayOneShot( audio.clip );
	}
}
