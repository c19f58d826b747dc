using UnityEngine;
using LitJson;

/// <summary>
/// Joins the scene's parts: the player's score, item, bonus and game over go to the map, the
/// point display and the ranking server, and the tap button makes the player jump.
/// </summary>
public class GameControl : MonoBehaviour {

	public Player player;
	public Map map;
	public PointInfo pointInfo;
	public MoveUI moveUI;
	public Transform canvasTr;
	//---------------------------------
	private int point = 0;

	private void Start(){
		
		player.resultDelegateScore = SetScore;
		player.resultDelegateSetItemStone = map.SetItemStone;
		player.resultDelegateAddPoint = AddPoint;
		player.resultDelegateGameOver = GameOver;
		moveUI.resultDelegate = player.ShootNormal;
		player.Play ();
	}
	private void SetScore(int score){
		
		DataControl.Score = score;
		map.CheckItem (score);
	}
	private void AddPoint(){
		
		point++;
		pointInfo.SetPoint (point);
	}
	/// <summary>
	/// Sends the score; a new best opens the new record popup.
	/// </summary>
	private void GameOver(){
		
		JsonData item = JsonMapper.ToObject (RankingServer.SendScore (DataControl.Score));
		if ((int)item ["AFTER_SCORE"] > (int)item ["BEFORE_SCORE"]) {
			GameObject obj = PrefabControl.MakeNewRecord (canvasTr);
			obj.GetComponent<NewRecord> ().SetBestInfo (item);
		}
	}
}
