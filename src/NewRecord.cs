/*
 * Shows a new-record panel. SetBestInfo reads the before and after rank and score from a JSON
 * object and shows the before values; after half a second, Update counts both toward the after
 * values over one second and then reveals the OK button. A profile picture replaces the character
 * sprite when FacebookControl reports a login. OnClickOk removes the panel and its overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using System.Text;

public class NewRecord : MonoBehaviour {

	public Image character;
	public Text rankText;
	public Text scoreText;
	public GameObject rankArrow;
	public GameObject scoreArrow;
	public GameObject okButton;
	[HideInInspector]
	public GameObject overlay;//汎用BG

	private int prevRank;
	private int prevScore;
	private int afterRank;
	private int afterScore;
	private float playTime;
	private bool isRankAni = false;

	public void SetBestInfo(JsonData item){

		SfxControl.Play ("newrecord");
		StringBuilder str = new StringBuilder ();
		str.AppendFormat ("dog{0}_0", DataControl.SelectCharacter);
		character.sprite = Factory.CreateSprite ("Game/" + str.ToString ());
		if (FacebookControl.IsLoggedIn ()) {
			StartCoroutine (GetPicture ());
		}
		// Each field is converted through its string form, so a non-numeric value throws here.
		prevRank = System.Convert.ToInt32 (item ["BEFORE_RANK"].ToString ());
		prevScore = System.Convert.ToInt32 (item ["BEFORE_SCORE"].ToString ());
		afterRank = System.Convert.ToInt32 (item ["AFTER_RANK"].ToString ());
		afterScore = System.Convert.ToInt32 (item ["AFTER_SCORE"].ToString ());
		rankText.text = prevRank.ToString ();
		scoreText.text = prevScore.ToString ();
		// A smaller rank number is better, so the arrow shows only when the number went down.
		if (prevRank > afterRank) {
			rankArrow.SetActive (true);
		} else {
			rankArrow.SetActive (false);
		}
		scoreArrow.SetActive (true);

		StartCoroutine (StartAni ());
	}
	private IEnumerator StartAni(){

		yield return new WaitForSeconds (0.5f);
		isRankAni = true;
		if (prevRank != afterRank) {
			rankText.color = Color.green;
		}
		if (prevScore != afterScore) {
			scoreText.color = Color.green;
		}
	}
	private IEnumerator GetPicture(){
		string fbId = FacebookControl.GetUserId ();
		// Polls up to 100 times, 0.2 seconds apart, stopping at the first non-null sprite.
		for(int i = 0; i < 100; i++){
			Sprite spr = FacebookControl.GetPiture (fbId);
			if(spr){
				character.sprite = spr;
				break;
			}
			yield return new WaitForSeconds (0.2f);
		}
	}

	private void Update(){
		
		if (!isRankAni) {
			return;
		}
		playTime += Time.deltaTime;
		if (playTime <= 1f) {
			// Linear count: rank 50 to 30 at playTime 0.5 shows 50 - 10 = 40; score 100 to 300
			// shows 100 + 100 = 200.
			rankText.text = (prevRank - (int)((prevRank-afterRank) * playTime)).ToString ();
			scoreText.text = (prevScore - (int)((prevScore-afterScore) * playTime)).ToString ();
		}else{
			rankText.text = afterRank.ToString();
			scoreText.text = afterScore.ToString();
			isRankAni = false;
			okButton.SetActive (true);
		}
	}
	public void OnClickOk(){
		if (overlay != null) {
			Destroy (overlay);
		}
		Destroy (gameObject);
	}
}
