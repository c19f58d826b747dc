using UnityEngine;

/// <summary>
/// Plays sound effects from Resources/Sound once each on one AudioSource made on first use.
/// </summary>
public class SfxControl {

	private static AudioSource audioSource;

	public static void Play(string name){
		
		if (audioSource == null) {
			audioSource = new GameObject ("SfxControl", typeof(AudioSource)).GetComponent<AudioSource> ();
		}
		audioSource.PlayOneShot (Resources.Load<AudioClip> ("Sound/" + name));
	}
}
