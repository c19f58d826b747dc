/*
 * Builds and recycles the scrolling course. At start it places a first level, six stones, two
 * tiles each of three water layers and two ground tiles, all offset by the saved score so a
 * resumed run begins at that score. Each level gets EnterPlayer as its callback, and every call
 * spawns the next level further right, with a tier from how many levels exist and a variant unlike
 * the last one picked. Stones, water and ground carry MoveObject, which jumps them forward once
 * the camera passes, and stones then come back through MoveStone. SetItemStone turns stones into
 * lowered stones with boards until maxItemStoneCount is reached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class Map : MonoBehaviour {

	public bool isDevelop = false;
	public bool isDevelopItem = false;
	/// <summary>
	/// Horizontal spacing between spawned levels; its integer part also divides the score in Awake
	/// and SetItemStone.
	/// </summary>
	public float createLevelIntervalX = 10;
	public int maxLevel = 5;
	public int repeatLevelCount = 5;
	/// <summary>
	/// Number of prefab variants per tier, indexed by tier minus one; it needs an entry for every
	/// tier up to maxLevel, and a value below 2 always yields variant 1.
	/// </summary>
	public List<int> levelCount = new List<int>();
	public int itemScoreInterval = 100;
	public int itemRate = 30;
	/// <summary>
	/// Item offset range in tens: Random.Range excludes the end, so 2 and 8 place items 20 to 70
	/// units past the threshold.
	/// </summary>
	public int itemRegionStart = 2;
	public int itemRegionEnd = 8;
	public float stoneY = -2.62f;
	public float backWaterY = -3;
	public float frontWaterY = -3.2f;
	public float bottomWaterY = -3;
	public float bottomY = -1.2f;
	public float jumpingBoardY = -0.75f;
	/// <summary>
	/// Stones converted per item pickup before stones return to normal height.
	/// </summary>
	public int maxItemStoneCount = 20;
	public Transform stonesTr;
	public Transform backWatersTr;
	public Transform frontWatersTr;
	public Transform bottomWatersTr;
	public Transform bottomsTr;
	//---------------------------------
	private Transform thisTr;
	/// <summary>
	/// Zero-based variant last picked; it is shared across tiers, so the first pick in a new tier
	/// also avoids it.
	/// </summary>
	private int prevCreateIndex = -1;
	private int startScore;
	private int makeCount;
	/// <summary>
	/// Levels made so far, seeded from the score so a resumed run starts at the matching tier.
	/// </summary>
	private int createLevelCount;
	/// <summary>
	/// Score at which CheckItem next rolls for an item.
	/// </summary>
	private int createItemScore;
	/// <summary>
	/// Six stones at spacing 1 make a 6-unit loop; MakeStone uses this product as the jump
	/// distance.
	/// </summary>
	private int stoneCount = 6;
	private float stoneIntervalX = 1;
	private List<GameObject> stoneList = new List<GameObject>();
	private int stoneLoopCount = 0;
	private bool isUseItem = false;
	private int itemStoneCount;
	private int waterCount = 2;
	private int mapBottomCount = 2;
	private float mapIntervalX = 4.8f;

	private void Awake(){

		thisTr = transform;
		startScore = DataControl.Score;
		createItemScore = DataControl.Score;
		// Example: score 25 with interval 10 counts 2 levels as already made.
		createLevelCount = startScore / (int)createLevelIntervalX;
	}

	private void Start(){
		
		if(!isDevelop){
			// A named level is used only here; later levels come through EnterPlayer with an empty
			// name.
			MakeLevel (DataControl.LevelName);
		}
		SetStone ();
		SetBackWater ();
		SetFrontWater ();
		SetBottomWater ();
		SetBottom ();
	}

	private void SetStone(){

		Vector3 pos = new Vector3 (stoneIntervalX, stoneY, 0);
		// With score 25 the stones run from 24 to 29, starting one behind the player; with score 0
		// they run from 1 to 6.
		if (startScore > 0) {
			pos.x = startScore - stoneIntervalX;
		}
		for (int i = 0; i < stoneCount; i++) {
			MakeStone (pos);
			pos.x += stoneIntervalX;
		}
	}

	private void SetBackWater(){

		Vector3 pos = new Vector3 (startScore, backWaterY, 0);
		for(int i = 0;i<waterCount;i++){
			MakeBackWater (pos);
			pos.x += mapIntervalX;
		}
	}
	private void SetFrontWater(){

		Vector3 pos = new Vector3 (startScore, frontWaterY, 0);
		for(int i = 0;i<waterCount;i++){
			MakeFrontWater (pos);
			pos.x += mapIntervalX;
		}
	}
	private void SetBottomWater(){

		Vector3 pos = new Vector3 (startScore, bottomWaterY, 0);
		for(int i = 0;i<waterCount;i++){
			MakeBottomWater (pos);
			pos.x += mapIntervalX;
		}
	}
	private void SetBottom(){

		Vector3 pos = new Vector3 (startScore, bottomY, 0);
		for(int i = 0;i<mapBottomCount;i++){
			MakeBottom (pos);
			pos.x += mapIntervalX;
		}
	}

	/// <summary>
	/// Callback handed to each level; every call adds one more level ahead.
	/// </summary>
	private void EnterPlayer(){
		
		MakeLevel ();
	}

	private void MakeLevel(string levelName = ""){
		
		StringBuilder strBuilder = new StringBuilder ();

		// An empty name means tier and variant are chosen here, giving names such as Level2_3.
		if (levelName.Length < 1) {
			int level = GetCreateLevel ();
			int index = GetCreateIndex (level);
			strBuilder.AppendFormat ("Level{0}_{1}", level, index);
		} else {
			strBuilder.AppendFormat (levelName);
		}
		Debug.Log (strBuilder.ToString ());
		GameObject obj = PrefabControl.MakeLevel (thisTr, strBuilder.ToString ());
		Transform tr = obj.transform;
		Level com = obj.GetComponent<Level> ();
		com.resultDelegateEnterPlayer = EnterPlayer;
		// Levels are laid end to end from the start score: with score 20 and interval 10, the
		// third level made (makeCount 2) is shifted right by 10 × 2 + 20 = 40.
		tr.position = new Vector3 (tr.position.x + createLevelIntervalX * makeCount + startScore, tr.position.y, tr.position.z);
		makeCount++;
		createLevelCount++;
	}

	private int GetCreateLevel(){
		
		// Tier rises every repeatLevelCount levels: counts 0 to 4 give 1, 5 to 9 give 2, and from
		// 20 on it stays at maxLevel 5.
		int level = createLevelCount / repeatLevelCount + 1;
		if (level > maxLevel) {
			return maxLevel;
		}
		return level;
	}

	private int GetCreateIndex(int level){

		if (levelCount [level - 1] < 2) {
			return 1;
		}
		List<int> tmp_list = new List<int>();
		// Candidates exclude the previous pick: with 3 variants and prevCreateIndex 1 the choice
		// is 0 or 2, returned as 1 or 3.
		for (int i = 0; i < levelCount [level - 1]; i++) {
			if (prevCreateIndex != i) {
				tmp_list.Add (i);
			}
		}
		prevCreateIndex = tmp_list [Random.Range (0, tmp_list.Count)];
		return prevCreateIndex +1;
	}
	public void CheckItem(int score){
		
		// Only one threshold is handled per call, so a large score jump is caught up over several
		// calls.
		if (createItemScore > score) {
			return;
		}
		if (isDevelopItem) {
			MakeItem (createItemScore + 20);
		}else{
			// Random.Range(0,100) yields 0 to 99, so itemRate 30 fires on 30 of the 100 values.
			int randomRate = Random.Range(0,100);
			if (randomRate < itemRate) {
				MakeItem (createItemScore + 10 * Random.Range (itemRegionStart, itemRegionEnd));
			}
		}
		// The threshold advances whether or not an item appeared.
		createItemScore += itemScoreInterval;
	}
	public void MakeItem(float x){
		
		GameObject obj = PrefabControl.MakeItem (thisTr);
		Transform tr = obj.transform;
		tr.position = new Vector3 (x, 0, 0);
		Debug.Log("MakeItem:"+x+"m");
	}
	public void MakeStone(Vector3 pos){
		
		GameObject obj = PrefabControl.MakeStone (stonesTr);
		MoveObject com = obj.GetComponent<MoveObject> ();
		obj.transform.position = pos;
		obj.name = "Stone";
		// Stones do not parallax; once the camera is more than 3 units past one, MoveObject moves
		// it 6 units forward and calls MoveStone.
		com.moveRate = 0;
		com.moveInterval = 3f;
		com.movePosition = stoneIntervalX*stoneCount;
		com.resultDelegateObj = MoveStone;//石が移動後に呼ばれる
		stoneList.Add(obj);
	}
	/// <summary>
	/// Runs after each stone recycle: while an item is active the stone returns as a jumping stone,
	/// otherwise at normal height.
	/// </summary>
	public void MoveStone(GameObject obj){
		if (isUseItem) {
			MakeItemStone (obj);
		} else {
			SetStone (obj);
		}
	}
	private void SetStone(GameObject obj){
		
		stoneLoopCount = 0;
		Transform tr = obj.transform;
		// Restores the normal height, undoing the 0.2 drop from SetJumpingStone.
		tr.position = new Vector3(tr.position.x,stoneY,tr.position.z);
	}
	private void SetJumpingStone(GameObject obj,bool isItem = false){
		
		stoneLoopCount++;
		Transform tr = obj.transform;
		// The height is set absolutely, so repeating this on one stone does not sink it further.
		tr.position = new Vector3(tr.position.x,stoneY-0.2f,tr.position.z);
		//金色の板
		MakeJumpingBoard (new Vector3 (tr.position.x, jumpingBoardY, tr.position.z));
	}
	public void SetItemStone(){//Pointアイテムを取った時に実行
		
		isUseItem = true;
		// With interval 10, score 30 starts the count at 1 and score 31 at 0, so one fewer stone
		// is converted on an exact multiple.
		itemStoneCount = (DataControl.Score % (int)createLevelIntervalX == 0) ? 1 : 0;
		// Old boards go first, so stones converted again do not end up with two boards.
		RemoveJumpingBoard ();
		for (int i = 0; i < stoneList.Count; i++) {
			// Only stones at or ahead of the current score convert now; the rest convert as they
			// recycle.
			if (DataControl.Score <= stoneList [i].transform.position.x) {
				MakeItemStone (stoneList [i]);
			}
		}
	}
	private void RemoveJumpingBoard(){
		
		BoxCollider2D[] obj = stonesTr.GetComponentsInChildren<BoxCollider2D> ();
		for (int i = 0; i < obj.Length; i++) {
			if (obj[i].name.Equals ("JumpingGoldBoard")) {
				PrefabControl.RemoveObject (obj [i].gameObject);
			}
		}
	}
	private void MakeItemStone(GameObject obj){
		
		if (isUseItem) {
			SetJumpingStone (obj,true);
			itemStoneCount++;
			// The count rises by one per stone, so it hits maxItemStoneCount exactly and later
			// recycles use SetStone.
			if (itemStoneCount == maxItemStoneCount) {
				isUseItem = false;
			}
		}
	}
	public void MakeJumpingBoard(Vector3 pos){
		
		GameObject obj = PrefabControl.MakeJumpingBoard (stonesTr);
		obj.transform.position = pos;
		// Player.OnCollisionEnter2D and RemoveJumpingBoard both match on this name.
		obj.name = "JumpingGoldBoard";
		obj.GetComponentInChildren<SpriteRenderer> ().sprite = Factory.CreateSprite("Game/jumping_gold_board");
	}
	public void MakeBackWater(Vector3 pos){
		
		GameObject obj = PrefabControl.MakeBackWater (backWatersTr);
		MoveObject com = obj.GetComponent<MoveObject> ();
		obj.transform.position = pos;
		com.moveRate = 0;
		com.moveInterval = mapIntervalX;
		// Jump distance is two tile widths, 9.6, so the two tiles keep leapfrogging each other.
		com.movePosition = mapIntervalX*mapBottomCount;
	}

	public void MakeFrontWater(Vector3 pos){
		
		GameObject obj = PrefabControl.MakeFrontWater (frontWatersTr);
		MoveObject com = obj.GetComponent<MoveObject> ();
		obj.transform.position = pos;
		com.moveRate = 0;
		com.moveInterval = mapIntervalX;
		com.movePosition = mapIntervalX*mapBottomCount;
	}

	public void MakeBottomWater(Vector3 pos){
		
		GameObject obj = PrefabControl.MakeBottomWater (bottomWatersTr);
		MoveObject com = obj.GetComponent<MoveObject> ();
		obj.transform.position = pos;
		com.moveRate = 0;
		com.moveInterval = mapIntervalX;
		com.movePosition = mapIntervalX*mapBottomCount;
		// Each recycle rolls a new sprite; the direct call below sets the first one.
		com.resultDelegateObj = SetBottomWaterSprite;
		SetBottomWaterSprite (obj);
	}
	private void SetBottomWaterSprite(GameObject obj){
		
		SpriteRenderer spr = obj.GetComponent<SpriteRenderer> ();
		StringBuilder strBuilder = new StringBuilder();
		// Integer Random.Range excludes the top, so the suffix is 0 or 1.
		strBuilder.AppendFormat ("Game/waterbottom_{0}",Random.Range(0,2));
		spr.sprite = Factory.CreateSprite(strBuilder.ToString ());
	}
	public void MakeBottom(Vector3 pos){
		
		GameObject obj = PrefabControl.MakeBottom (bottomsTr);
		MoveObject com = obj.GetComponent<MoveObject> ();
		obj.transform.position = pos;
		// Ground follows the camera at 0.4 of its movement for parallax, on top of the 9.6
		// leapfrog.
		com.moveRate = 0.4f;
		com.moveInterval = mapIntervalX;
		com.movePosition = mapIntervalX*mapBottomCount;
	}
}
