/*
 * Exposes SfxControl.Play as a component method that takes a sound name.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	public void SetSound(string name){
		SfxControl.Play (name);
	}
}
