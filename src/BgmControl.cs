using UnityEngine;

/// <summary>
/// Owns the background music's AudioSource, made on first use.
/// </summary>
public class BgmControl {

	private static AudioSource audioSource;

	public static void SetPitch(float pitch){
		
		if (audioSource == null) {
			audioSource = new GameObject ("BgmControl", typeof(AudioSource)).GetComponent<AudioSource> ();
		}
		audioSource.pitch = pitch;
	}
}
