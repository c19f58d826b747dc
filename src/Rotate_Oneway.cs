using UnityEngine;
using System.Collections;

/// <summary>
/// Waits a fixed or random start delay, then rotates the object once by MoveLength around the
/// chosen axis.
/// </summary>
public class Rotate_Oneway : MonoBehaviour {

	public enum coordinate
	{
		x,
		y,
		z
	};
	
	public coordinate MoveTo;
	public bool 	isRandomDelay;
	public float 	StartDelay;
	public float 	maxStartDelay;
	public float	MoveLength;
	public float	MoveTime;
	public float	MoveDelay;
	public iTween.EaseType easeType;
	public iTween.LoopType loopType;
	
	IEnumerator Start () {
		float delayTime = 0.0f;
		if (isRandomDelay) {
			// Float Random.Range includes both ends, so the delay may equal either bound.
			delayTime = Random.Range (StartDelay, maxStartDelay);
		} else {
			delayTime = StartDelay;
		}
		yield return new WaitForSeconds (delayTime);
		// In RotateBy the amount counts full turns, so 0.5 means 180 degrees.
		iTween.RotateBy(this.gameObject, iTween.Hash(MoveTo, MoveLength, "time", MoveTime, "easeType", easeType, "loopType", loopType, "delay", MoveDelay));
		yield return null;
	}
}
