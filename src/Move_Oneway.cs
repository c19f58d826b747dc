using UnityEngine;
using System.Collections;

/// <summary>
/// Waits a fixed or random start delay, then moves the object once by MoveLength along the chosen
/// axis.
/// </summary>
public class Move_Oneway : MonoBehaviour {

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
		// MoveDelay is applied after the start delay, so both add up.
		iTween.MoveBy(this.gameObject, iTween.Hash(MoveTo, MoveLength, "time", MoveTime, "easeType", easeType, "loopType", loopType, "delay", MoveDelay));
		yield return null;
	}
}
