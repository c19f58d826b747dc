/*
 * Drives the player and the camera that chases it. ShootNormal launches the player up and to the
 * right; landing on a Stone or JumpingGoldBoard snaps it there, reports the score and sets the
 * camera speed, and a shot pressed in mid-air is held and fired on landing. Each FixedUpdate keeps
 * the camera at least playerCameraIntervalX ahead, otherwise scrolls it at the current speed, and
 * ends the run once the player is more than 3 units from the camera. Traps and triggers raise
 * crashes, bonuses and a timed item that speeds time, zooms in and raises music pitch. Nothing
 * moves until Play is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class Player : MonoBehaviour {

	public Transform fieldTr;
	public GameObject pointLine;
	public GameObject shakeField;
	public GameObject hurryup;
	public ResultDelegate resultDelegateAddPoint;
	public ResultDelegate resultDelegateGameOver;
	public ResultDelegateInt resultDelegateScore;
	public ResultDelegate resultDelegateSetItemStone;
	//-------------------------------
	private enum MoveType{
		wait,
		jump
	}
	//---------------------------------
	private Transform thisTr;
	private Transform cameraTr;
	private Rigidbody2D playerRigidbody2D;
	private SpriteRenderer playerSpriteRenderer;
	private int selectCharacter;
	private Camera cameraMain;
	private bool isPlay;
	/// <summary>
	/// True while airborne after a shot; cleared on any stone or board contact.
	/// </summary>
	private bool isShoot;
	private bool isUseItem;
	/// <summary>
	/// Set by the first shot; until then the camera stays put.
	/// </summary>
	private bool isMoveCamera;
	/// <summary>
	/// Holds a shot requested while airborne, fired on the next stone landing.
	/// </summary>
	private bool isPush = false;

	public float shootVelocity = 250f;
	public float kickPlayerForce = 50f;
	public float kickTrapForce = 50f;
	public float useItemTime = 5;
	public int minCameraSize = 3;
	public int maxCameraSize = 4;
	public float startSpeed = 0.1f;
	public float endSpeed = 0.3f;
	public float addSpeed = 0.02f;
	public int speedUpScore = 10;
	public float playerCameraIntervalX = 1.5f;
	public float hurryupDistance = 2.2f;
	/// <summary>
	/// Player-camera distance beyond which the run ends; hurryupDistance warns before this.
	/// </summary>
	private float gameOverDistance = 3f;
	/// <summary>
	/// SmoothDamp velocity state, carried between calls as SmoothDamp needs.
	/// </summary>
	private Vector2 cameraVelocity = new Vector2(0,0);
	/// <summary>
	/// Camera scroll per FixedUpdate, recomputed by CheckSpeed on each landing.
	/// </summary>
	private float speed = 0.1f;
	private float pitch = 1;
	private float minPitch = 1;
	private float maxPitch = 2;

	public delegate void ResultDelegate();
	public delegate void ResultDelegateInt(int num);

	public void Play(){
		
		isPlay = true;
	}

	public void Stop(){
		
		isPlay = false;
	}
	public void ShootNormal(){
		if (!isPlay) {
			return;
		}
		if (isShoot) {
			isPush = true;
			return;
		}
		playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
		isShoot = true;
		isMoveCamera = true;
		// Direction (1,2) normalised is about (0.447, 0.894); at 250 the force is about (112,
		// 224).
		Vector2 velocity = new Vector2 (1, 2);
		velocity /= velocity.magnitude;
		Shoot (velocity * shootVelocity);
		SetPlayerSprite (MoveType.jump);
	}
	private void Shoot(Vector2 velocity){
		
		SetEffectShoot ();
		SetPlayerVelocity (velocity);
	}
	private void SetPlayerVelocity(Vector2 force){
		
		// Zeroing velocity first makes each shot independent of the motion before it.
		playerRigidbody2D.velocity = new Vector2(0,0);
		playerRigidbody2D.AddForce (force);
	}
	private void Awake(){

		thisTr = transform;
		cameraMain = Camera.main;
		cameraTr = cameraMain.transform;
		playerRigidbody2D = GetComponent<Rigidbody2D> ();
		playerSpriteRenderer = GetComponent<SpriteRenderer> ();
		selectCharacter = DataControl.SelectCharacter;
		SetPlayerSprite (MoveType.wait);
		SetPlayerScore ();
	}
	private void SetPlayerSprite(MoveType moveType){
		StringBuilder str = new StringBuilder ();
		str.AppendFormat ("dog{0}_{1}", selectCharacter, (int)moveType);
		playerSpriteRenderer.sprite = Factory.CreateSprite ("Game/" + str.ToString ());
	}
	private void SetPlayerScore(){
		
		// Shifts player and camera right by the saved score, matching Map's offset: score 25 moves
		// both by 25.
		thisTr.position = new Vector3 (DataControl.Score + thisTr.position.x, thisTr.position.y, thisTr.position.z);
		cameraTr.position = new Vector3 (DataControl.Score + cameraTr.position.x, cameraTr.position.y, cameraTr.position.z);
	}
		
	private void FixedUpdate(){
		// These run even when stopped; game over acts only while playing, and hurry-up is hidden
		// otherwise.
		CheckGameOver ();
		CheckHurryup ();
		if (isPlay) {
			if (isMoveCamera) {
				MoveCamera ();
			}
			if (isUseItem) {
				ZoomInCamera ();
				PitchOut ();
			} else {
				ZoomOutCamera ();
				PitchIn ();
			}
		}
	}
	private void MoveCamera(){
		
		// The camera aims to stay playerCameraIntervalX ahead of the player: if it is behind that
		// point it catches up fast with smooth time 0.1; otherwise it creeps forward by speed with
		// smooth time 0.2, so a player who stops shooting falls behind. Within 0.01 of the target
		// counts as caught up.
		if (thisTr.position.x + playerCameraIntervalX - 0.01f > cameraTr.position.x) {
			SetCameraPosition (thisTr.position.x + playerCameraIntervalX, cameraTr.position.y, 0.1f);
		} else {
			float changePosX = cameraTr.position.x + speed;
			//以下の速度でカメラが移動
			SetCameraPosition(changePosX,cameraTr.position.y,0.2f);
		}
	}
	private void SetCameraPosition(float changePosX,float changePosY,float smoothTime){
		
		float newPosX = Mathf.SmoothDamp (cameraTr.position.x, changePosX, ref cameraVelocity.x, smoothTime);
		float newPosY = Mathf.SmoothDamp (cameraTr.position.y, changePosY, ref cameraVelocity.y, smoothTime);
		cameraTr.position = new Vector3 (newPosX, newPosY, -1);
	}
	private void CheckGameOver(){
		
		if (isPlay) {
			// Full 3D distance, so the camera's z offset counts too.
			float diff = Mathf.Abs ((thisTr.position - cameraTr.position).magnitude);
			if (gameOverDistance < diff) {
				SfxControl.Play ("scream");
				// GameOver calls Stop, so this fires only once.
				GameOver ();
			}
		}
	}
	private void CheckHurryup(){
		
		if (isPlay) {
			float diff = Mathf.Abs ((thisTr.position - cameraTr.position).magnitude);
			hurryup.SetActive (hurryupDistance < diff);
		} else {
			hurryup.SetActive (false);
		}
	}
	private void ZoomInCamera(){
		
		if (cameraMain.orthographicSize > minCameraSize) {
			// Shrinks 3 units per second of fixed time, clamped at minCameraSize; at
			// fixedDeltaTime 0.02 that is 0.06 per step.
			cameraMain.orthographicSize -= 3 * Time.fixedDeltaTime;
			if (cameraMain.orthographicSize < minCameraSize) {
				cameraMain.orthographicSize = minCameraSize;
			}
		}
	}
	private void ZoomOutCamera(){
		
		if (cameraMain.orthographicSize < maxCameraSize) {
			cameraMain.orthographicSize += 3 * Time.fixedDeltaTime;
			if (cameraMain.orthographicSize > maxCameraSize) {
				cameraMain.orthographicSize = maxCameraSize;
			}
		}
	}
	private void PitchIn(){
		
		if (pitch > minPitch) {
			// Pitch eases back toward 1 at 3 per second; BgmControl is called only while it still
			// changes.
			pitch -= 3f * Time.fixedDeltaTime;
			if (pitch < minPitch) {
				pitch = minPitch;
			}
			BgmControl.SetPitch (pitch);
		}
	}
	private void PitchOut(){
		
		if (pitch < maxPitch) {
			pitch += 3f * Time.fixedDeltaTime;
			if (pitch > maxPitch) {
				pitch = maxPitch;
			}
			BgmControl.SetPitch (pitch);
		}
	}
	private void OnCollisionEnter2D(Collision2D col){
		
		switch (col.gameObject.name) {
		// isShoot clears before the isPlay check, so it resets even after the game ends.
		case "Stone":
			isShoot = false;
			if (!isPlay) {
				return;
			}
			//白い石で跳ねるのではなく，速く着地した場合も発射する
			SetArriveStone (col);
			// A shot pressed in mid-air fires now, from the stone.
			if (isPush) {
				isPush = false;
				ShootNormal ();
			}
			break;
		case "JumpingGoldBoard":
			JumpingBoard(col);
			// The bonus effect spawns even when not playing, since JumpingBoard's early return
			// does not cover it.
			GameObject obj2 = PrefabControl.MakeEffectBonus (transform.parent);
			obj2.transform.position = col.transform.position;
			break;
		// With the item active only the trap is knocked away; without it both fly apart and the
		// game ends; after the game has ended both fly apart with no second GameOver.
		case "TrapCol":
			SetEffectCrash ();
			if (isPlay) {
				if (isUseItem) {
					KickTrap (col);
				} else {
					KickTrap (col);
					KickPlayer (col);
					GameOver ();
				}
			} else {
				KickTrap (col);
				KickPlayer (col);
			}
			break;
		// KickTrap renames a hit trap to this, so later contact only shows the crash effect.
		case "TrapColDie":
			SetEffectCrash ();
			break;
		}
	}
	private void JumpingBoard(Collision2D col){
		
		isShoot = false;
		if (!isPlay) {
			return;
		}
		SfxControl.Play ("jumping");
		col.gameObject.GetComponentInChildren<Animator> ().SetTrigger ("play");
		SetArriveStone (col);
		// isShoot was just cleared, so this launches straight away.
		ShootNormal ();
	}
	private void SetArriveStone(Collision2D col){
		
		playerRigidbody2D.velocity = new Vector2(0,0);
		thisTr.position = new Vector3 (col.gameObject.transform.position.x,thisTr.position.y,thisTr.position.z);
		// Score is the landing x truncated to int, for example 27.0 gives 27.
		SetScore ((int)thisTr.position.x);
		SetPlayerSprite (MoveType.wait);
	}
	private void SetEffectShoot(){
		GameObject obj = PrefabControl.MakeEffectShoot (thisTr.parent);
		Transform tr = obj.transform;
		tr.position = new Vector3 (thisTr.position.x, thisTr.position.y-0.1f, thisTr.position.z);
		tr.eulerAngles = thisTr.eulerAngles;
		SfxControl.Play ("shoot");
	}
	private void SetEffectCrash(){
		GameObject obj = PrefabControl.MakeEffectCrash (thisTr.parent);
		Transform tr = obj.transform;
		tr.position = thisTr.position;
		tr.eulerAngles = thisTr.eulerAngles;
		SfxControl.Play ("damage");
		shakeField.SetActive (true);
	}
	private void KickPlayer(Collision2D col){
		
		playerRigidbody2D.mass = 1;
		playerRigidbody2D.constraints = RigidbodyConstraints2D.None;
		playerRigidbody2D.gravityScale = 1;
		playerRigidbody2D.velocity = new Vector2(0,0);
		GameObject obj = col.gameObject;
		// Pushes away from the trap; the vector is normalised, so kickPlayerForce alone sets the
		// size.
		Vector2 velocity = (thisTr.position-obj.transform.position)*1000;
		velocity /= velocity.magnitude;
		playerRigidbody2D.AddForce (velocity * kickPlayerForce);
		// Range(0,2) is 0 or 1, picking the spin direction evenly; the torque is 0 to 30.
		int plusOrMiner = UnityEngine.Random.Range (0, 2);
		if (plusOrMiner == 0) {
			playerRigidbody2D.AddTorque (UnityEngine.Random.Range (0f, 30f));
		} else {
			playerRigidbody2D.AddTorque (-UnityEngine.Random.Range (0f, 30f));
		}
	}
	private void KickTrap(Collision2D col){
		
		GameObject obj = col.gameObject;
		// The rename stops the TrapCol case matching this trap again.
		obj.name = "TrapColDie";
		obj.layer = 11;
		// Moves the trap up one level, out of its parent.
		obj.transform.SetParent (obj.transform.parent.parent);
		Rigidbody2D rig = obj.GetComponent<Rigidbody2D> ();
		rig.mass = 1;
		rig.gravityScale = 1;
		Vector2 velocity = (obj.transform.position-thisTr.position)*1000;
		velocity /= velocity.magnitude;
		rig.AddForce (velocity * kickTrapForce);
		int plusOrMiner = UnityEngine.Random.Range (0, 2);
		if (plusOrMiner == 0) {
			rig.AddTorque (UnityEngine.Random.Range (0f, 50f));
		} else {
			rig.AddTorque (-UnityEngine.Random.Range (0f, 50f));
		}
	}

	private void SetScore(int score){

		if (resultDelegateScore != null) {
			resultDelegateScore (score);
		}
		CheckSpeed (score);
	}

	private void GameOver(){

		Stop ();
		SetPlayerSprite (MoveType.jump);
		// Range(1,3) gives 1 or 2.
		SfxControl.Play ("doghit_"+UnityEngine.Random.Range (1, 3));
		if (resultDelegateGameOver != null) {
			resultDelegateGameOver ();
		}
	}
	private void CheckSpeed(int score){

		// Integer division steps the speed every speedUpScore points: score 57 gives 5 steps, 0.1
		// + 5 × 0.02 = 0.2; score 150 gives 0.4, capped to 0.3.
		speed = startSpeed + score / speedUpScore * addSpeed;
		if (endSpeed < speed) {
			speed = endSpeed;
		}
	}

	private void OnTriggerEnter2D(Collider2D col){
		
		switch (col.gameObject.name) {
		case "Bonus":
			if (resultDelegateAddPoint != null) {
				resultDelegateAddPoint ();
			}
			SetEffectBonus (col.transform.position);
			// Renamed before the delayed destroy, so another contact within that 0.01 s cannot
			// match it.
			col.gameObject.name = "Bonus_Die";
			Destroy (col.gameObject, 0.01f);
			break;
		// Bonuses count even after the game ends, but items only while playing.
		case "ItemCol":
			if (!isPlay) {
				return;
			}
			UseItem ();
			SetEffectBonus (col.transform.position);
			if (resultDelegateSetItemStone != null) {
				resultDelegateSetItemStone ();
			}
			GameObject obj = col.gameObject;
			// The collider sits on a child of the item, so its parent is destroyed.
			GameObject item = obj.transform.parent.gameObject;
			obj.name = "ItemCol_Die";
			Destroy (item, 0.01f);
			break;
		}
	}
	private void SetEffectBonus(Vector3 pos){
		
		SfxControl.Play ("bonus");
		GameObject obj = PrefabControl.MakeEffectBonus (transform.parent);
		obj.transform.position = pos;
	}
	private void UseItem(){
		
		// Speeds all game time by half; WaitForSeconds uses scaled time, so useItemTime 5 lasts
		// about 3.3 real seconds.
		Time.timeScale = 1.5f;
		isUseItem = true;
		pointLine.SetActive (isUseItem);
		thisTr.eulerAngles = new Vector3 (0, 0, 0);
		playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
		// Restarting by name means a second pickup resets the timer instead of running two.
		StopCoroutine ("ConsumeItem");
		StartCoroutine ("ConsumeItem");
	}
	private  IEnumerator ConsumeItem() {
		
		yield return new WaitForSeconds(useItemTime);
		Time.timeScale = 1;
		isUseItem = false;
		pointLine.SetActive (isUseItem);
		thisTr.eulerAngles = new Vector3 (0, 0, 0);
		playerRigidbody2D.constraints = RigidbodyConstraints2D.FreezeRotation;
	}
}
