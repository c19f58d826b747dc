// The host's part of the engine: loads the game scene as Unity would, and hands in the taps and
// contacts that Unity's input and physics would, one command at a time.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameScene {

	public Camera cameraMain;
	public Transform fieldTr;
	public Map map;
	public Player player;
	public WaterCol water;
	public PointInfo pointInfo;
	public MoveUI moveUI;
	public Transform canvasTr;
	public Transform cloudTr;
	public Transform wheelTr;

	/// <summary>
	/// Builds the scene from DataControl as the screen before it left it, and plays its first frame.
	/// </summary>
	public static GameScene Load(){
		
		// Engine and RankingServer keep static state, so both are emptied first and a second Load
		// starts from a bare scene; the fixed seed makes every Random draw repeat from one run to
		// the next.
		Engine.Clear ();
		RankingServer.Clear ();
		Random.InitState (4);
		GameScene scene = new GameScene ();
		scene.cameraMain = new GameObject ("Main Camera", typeof(Camera)).GetComponent<Camera> ();
		scene.cameraMain.orthographicSize = 4;
		scene.cameraMain.transform.position = new Vector3 (1.5f, -2, -1);
		scene.canvasTr = new GameObject ("Canvas").transform;

		scene.fieldTr = new GameObject ("Field").transform;
		// Awake runs inside AddComponent, before the fields below are filled; Start waits for
		// Engine.Run, so only Start sees them set.
		scene.map = scene.fieldTr.gameObject.AddComponent<Map> ();
		scene.map.stonesTr = Make (scene.fieldTr, "Stones").transform;
		scene.map.backWatersTr = Make (scene.fieldTr, "BackWaters").transform;
		scene.map.frontWatersTr = Make (scene.fieldTr, "FrontWaters").transform;
		scene.map.bottomWatersTr = Make (scene.fieldTr, "BottomWaters").transform;
		scene.map.bottomsTr = Make (scene.fieldTr, "Bottoms").transform;
		scene.map.levelCount = new List<int> { 3, 3, 3, 3, 3 };

		// The object must be named Player: Level ignores any collider whose object has another
		// name.
		GameObject playerObj = Make (scene.fieldTr, "Player", typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D));
		playerObj.transform.position = new Vector3 (0, -2, 0);
		scene.player = playerObj.AddComponent<Player> ();
		scene.player.fieldTr = scene.fieldTr;
		scene.player.pointLine = Make (scene.fieldTr, "PointLine");
		scene.player.shakeField = Make (scene.fieldTr, "ShakeField");
		scene.player.hurryup = Make (scene.canvasTr, "Hurryup");
		scene.player.pointLine.SetActive (false);
		scene.player.shakeField.SetActive (false);
		scene.player.hurryup.SetActive (false);

		scene.water = Make (scene.fieldTr, "WaterCol", typeof(BoxCollider2D), typeof(WaterCol)).GetComponent<WaterCol> ();
		scene.water.fieldTr = scene.fieldTr;

		scene.pointInfo = Make (scene.canvasTr, "PointInfo", typeof(PointInfo)).GetComponent<PointInfo> ();
		scene.pointInfo.pointBg = Make (scene.pointInfo.transform, "PointBg", typeof(Image)).GetComponent<Image> ();
		scene.pointInfo.pointText = Make (scene.pointInfo.transform, "PointText", typeof(Text)).GetComponent<Text> ();
		scene.pointInfo.pointText.fontSize = 40;
		scene.moveUI = Make (scene.canvasTr, "TapButton", typeof(MoveUI)).GetComponent<MoveUI> ();

		// Cloud and wheel are made without a parent, so searches under fieldTr never see them;
		// Status reads only their x position and z angle.
		Move_Oneway cloud = new GameObject ("Cloud", typeof(Move_Oneway)).GetComponent<Move_Oneway> ();
		cloud.MoveTo = Move_Oneway.coordinate.x;
		cloud.StartDelay = 1;
		cloud.MoveLength = 5;
		cloud.MoveTime = 10;
		scene.cloudTr = cloud.transform;
		Rotate_Oneway wheel = new GameObject ("Wheel", typeof(Rotate_Oneway)).GetComponent<Rotate_Oneway> ();
		wheel.MoveTo = Rotate_Oneway.coordinate.z;
		wheel.isRandomDelay = true;
		wheel.maxStartDelay = 1;
		wheel.MoveLength = 1;
		wheel.MoveTime = 4;
		wheel.loopType = iTween.LoopType.loop;
		scene.wheelTr = wheel.transform;

		// GameControl is made last and linked by hand; its Start, which wires the player's
		// delegates and calls Play, runs only when Engine.Run plays a frame.
		GameControl gameControl = new GameObject ("GameControl", typeof(GameControl)).GetComponent<GameControl> ();
		gameControl.player = scene.player;
		gameControl.map = scene.map;
		gameControl.pointInfo = scene.pointInfo;
		gameControl.moveUI = scene.moveUI;
		gameControl.canvasTr = scene.canvasTr;
		// In that one frame Run starts every active behaviour made above, including any added by
		// another's Start, before FixedUpdate and Update.
		Engine.Run (1);
		return scene;
	}
	/// <summary>
	/// SetParent keeps the world position, so each object made here sits at the world origin
	/// whatever its parent's position.
	/// </summary>
	private static GameObject Make(Transform parent, string name, params System.Type[] types){
		
		GameObject obj = new GameObject (name, types);
		obj.transform.SetParent (parent);
		return obj;
	}

	/// <summary>
	/// Runs one command and answers the status line, or what was wrong with the command.
	/// </summary>
	public string Command(string line){
		
		// Extra spaces are dropped. A second word that parses as a whole number of at least 0
		// turns the key into "word N": "frames 10" matches frames N with number 10, "water in"
		// stays as written, and "frames -1" or "tap 3" fall to the unknown-command reply.
		string[] words = line.Split (new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		int number = 0;
		bool isCount = words.Length == 2 && int.TryParse (words [1], out number) && number >= 0;
		Collider2D playerCol = player.GetComponent<Collider2D> ();
		switch (isCount ? words [0] + " N" : string.Join (" ", words)) {
		case "frames N":
			Engine.Run (number);
			break;
		case "rival N":
			RankingServer.AddRival (number);
			break;
		case "tap":
			moveUI.OnClickMove ();
			break;
		case "land":
			// Stones, boards and traps are handed in as collisions, bonuses and items as triggers.
			return Touch ("Stone", false);
		case "board":
			return Touch ("JumpingGoldBoard", false);
		case "trap":
			return Touch ("TrapCol", false);
		case "bonus":
			return Touch ("Bonus", true);
		case "item":
			return Touch ("ItemCol", true);
		case "enter":
			// Takes the Level that comes last in the field's depth-first child order and sends it
			// the player's collider.
			Level level = fieldTr.GetComponentsInChildren<Level> ().LastOrDefault ();
			level.gameObject.SendMessage ("OnTriggerEnter2D", playerCol);
			break;
		case "water in":
			water.gameObject.SendMessage ("OnTriggerEnter2D", playerCol);
			break;
		case "water out":
			water.gameObject.SendMessage ("OnTriggerExit2D", playerCol);
			break;
		case "ok":
			NewRecord popup = canvasTr.GetComponentInChildren<NewRecord> ();
			// MakeNewRecord creates the OK button hidden, so this refuses until NewRecord turns it
			// on.
			if (popup == null || !popup.okButton.activeSelf) {
				return "no OK button to click";
			}
			popup.OnClickOk ();
			break;
		default:
			return "unknown command: " + line.Trim () + " (frames N, tap, land, board, bonus, item, trap, enter, water in, water out, rival N, ok)";
		}
		return Status ();
	}
	/// <summary>
	/// The player touches the nearest live object of that name ahead of it: a trigger, or a
	/// collision.
	/// </summary>
	private string Touch(string name, bool isTrigger){
		
		float x = player.transform.position.x;
		// Named sorts by x, so this is the nearest match strictly ahead: with the player at x 2
		// and stones at 1, 3 and 6 it takes 3, and one at exactly 2 is passed over. A destroyed
		// GameObject is detached from its parent at once, so it is never found.
		Transform tr = Named (fieldTr, name).FirstOrDefault (other => other.position.x > x);
		if (tr == null) {
			return "no " + name + " ahead";
		}
		if (isTrigger) {
			// A trigger receives the other object's collider, a collision a Collision2D wrapping
			// its GameObject.
			player.gameObject.SendMessage ("OnTriggerEnter2D", tr.GetComponent<Collider2D> ());
		} else {
			player.gameObject.SendMessage ("OnCollisionEnter2D", new Collision2D (tr.gameObject));
		}
		return Status ();
	}

	/// <summary>
	/// Builds one line of fields joined by " | ", each number through F; the popup field appears
	/// only while a NewRecord exists under the canvas.
	/// </summary>
	public string Status(){
		
		Transform playerTr = player.transform;
		Vector2 velocity = player.GetComponent<Rigidbody2D> ().velocity;
		List<string> status = new List<string> {
			"score " + DataControl.Score,
			"points " + pointInfo.pointText.text,
			"player " + F (playerTr.position.x) + "," + F (playerTr.position.y) + " v " + F (velocity.x) + "," + F (velocity.y),
			"camera " + F (cameraMain.transform.position.x) + " size " + F (cameraMain.orthographicSize),
			"timeScale " + F (Time.timeScale),
			"hurryup " + (player.hurryup.activeSelf ? "on" : "off"),
			"stones " + List (map.stonesTr, "Stone", tr => F (tr.position.x) + ":" + F (tr.position.y)),
			"chunks " + string.Join (" ", fieldTr.GetComponentsInChildren<Level> ().Select (level => level.name + "@" + F (level.transform.position.x))),
			"items " + List (fieldTr, "ItemCol", tr => F (tr.position.x)),
			"boards " + List (map.stonesTr, "JumpingBoard", tr => F (tr.position.x)),
			"cloud " + F (cloudTr.position.x) + " wheel " + F (wheelTr.eulerAngles.z),
		};
		NewRecord popup = canvasTr.GetComponentInChildren<NewRecord> ();
		if (popup != null) {
			status.Add ("popup rank " + popup.rankText.text + (popup.rankText.color.Equals (Color.green) ? " green" : "")
				+ (popup.rankArrow.activeSelf ? " up" : "") + " score " + popup.scoreText.text
				+ (popup.scoreText.color.Equals (Color.green) ? " green" : "") + (popup.okButton.activeSelf ? " OK" : ""));
		}
		return string.Join (" | ", status);
	}
	private static string List(Transform parent, string name, System.Func<Transform, string> show){
		
		return string.Join (" ", Named (parent, name).Select (show));
	}
	/// <summary>
	/// Walks the parent itself and all its descendants, keeps exact name matches and sorts them by
	/// x; OrderBy is stable, so equal x keeps tree order.
	/// </summary>
	private static IEnumerable<Transform> Named(Transform parent, string name){
		
		return parent.GetComponentsInChildren<Transform> ().Where (tr => tr.name == name).OrderBy (tr => tr.position.x);
	}
	/// <summary>
	/// At most two decimals, trailing zeros dropped and a dot as separator whatever the machine's
	/// culture: 2.0 gives "2", 1.456 gives "1.46".
	/// </summary>
	private static string F(float value){
		
		return value.ToString ("0.##", CultureInfo.InvariantCulture);
	}
}
