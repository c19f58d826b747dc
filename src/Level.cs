using UnityEngine;

/// <summary>
/// A chunk of track; tells Map once, when the player first enters its trigger.
/// </summary>
public class Level : MonoBehaviour {

	public ResultDelegate resultDelegateEnterPlayer;
	//---------------------------------
	private bool isEnter = false;

	public delegate void ResultDelegate();

	private void OnTriggerEnter2D(Collider2D col){
		
		if (isEnter || !col.gameObject.name.Equals ("Player")) {
			return;
		}
		isEnter = true;
		if (resultDelegateEnterPlayer != null) {
			resultDelegateEnterPlayer ();
		}
	}
}
