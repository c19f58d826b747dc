/*
 * Keeps a scenery object in view as the camera scrolls right: each frame it optionally drifts by a
 * share of the camera's movement, and once the camera is more than moveInterval ahead it jumps
 * forward by movePosition and notifies resultDelegateObj.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {

	[HideInInspector]
	public ResultDelegateObj resultDelegateObj;
	//---------------------------------
	[HideInInspector]
	public float moveRate = 0.5f;//0の時動かない
	[HideInInspector]
	public float moveInterval = 2.8f;//動く間隔
	[HideInInspector]
	public float movePosition = 4.8f;//動いた時の変化距離
	//---------------------------------
	private Transform thisTr;
	private Transform cameraTr;
	private Vector3 cameraPos;

	void Start(){

		thisTr = transform;
		cameraTr = Camera.main.transform;
		cameraPos = cameraTr.position;
	}

	private void Update(){

		SetMovePosition ();
		float distance = cameraTr.position.x - thisTr.position.x;
		if (distance > moveInterval) {
			ForceMovePosition ();
			if (resultDelegateObj != null) {
				resultDelegateObj (this.gameObject);
			}
		}

	}
	private void SetMovePosition(){
		if (moveRate > 0) {
			// Example: the camera moves 1 unit with moveRate 0.4, so the object moves 0.4; the
			// baseline updates only here, so it is never used when moveRate is 0.
			float moveDistance = (cameraTr.position.x - cameraPos.x) * moveRate;
			thisTr.position = new Vector3 (thisTr.position.x + moveDistance, thisTr.position.y, thisTr.position.z);
			cameraPos = cameraTr.position;
		}
	}
	private void ForceMovePosition(){
		
		thisTr.position = new Vector3 (thisTr.position.x + movePosition, thisTr.position.y, thisTr.position.z);
	}
	public delegate void ResultDelegateObj(GameObject obj);
}
