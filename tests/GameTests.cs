/*
 * Drives a game scene through text commands and checks the resulting transforms, bodies, popups
 * and console output. Each test calls Load, which writes the static DataControl score and level
 * name before GameScene.Load, so those values must be set first. Calling Load again inside a test
 * replaces the scene. Console output goes into a per-test StringWriter so tests can search it for
 * sound and error messages. Tests run one at a time because they share static state such as
 * DataControl, Time.timeScale and the console.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test a job, each through the scene the example loads (seed 4: the first landing drops an
/// item at x 20).
/// </summary>
public class GameTests {

	/// <summary>
	/// xUnit makes a new instance for each test, so each test starts with an empty log.
	/// </summary>
	private StringWriter log = new StringWriter ();
	private GameScene scene;

	public GameTests (){
		// SetOut replaces the process-wide writer, so parallel tests would mix their logs; the
		// assembly attribute above turns parallel runs off.
		System.Console.SetOut (log);
	}
	/// <summary>
	/// With score 47 and "Level3_2", the stones start at 46 and the first chunk takes that name.
	/// </summary>
	private void Load (int score = 0, string levelName = ""){
		DataControl.Score = score;
		DataControl.LevelName = levelName;
		scene = GameScene.Load ();
	}
	private void Do (params string[] commands){
		foreach (string command in commands) {
			// Every reply must start with "score", so a command that is not accepted fails the
			// test at that step.
			Assert.StartsWith ("score", scene.Command (command));
		}
	}
	private List<Transform> Named (string name){
		// GetComponentsInChildren also returns fieldTr itself, and sorting by x makes index 0 the
		// leftmost match.
		return scene.fieldTr.GetComponentsInChildren<Transform> ().Where (tr => tr.name == name).OrderBy (tr => tr.position.x).ToList ();
	}
	private float[] Xs (string name){
		return Named (name).Select (tr => tr.position.x).ToArray ();
	}
	private Rigidbody2D Body (){
		return scene.player.GetComponent<Rigidbody2D> ();
	}
	private NewRecord Popup (){
		// A null result means no record popup is shown, which the tests read as "the game has not
		// ended".
		return scene.canvasTr.GetComponentInChildren<NewRecord> ();
	}

	[Fact]
	public void StartBuildsTheTrackAndResumesAGivenScoreAndChunk (){
		Load ();
		Assert.Equal (new float[] { 1, 2, 3, 4, 5, 6 }, Xs ("Stone"));
		Assert.All (Named ("Stone"), tr => Assert.Equal (-2.62f, tr.position.y));
		Assert.Equal (new float[] { 0, 4.8f }, Xs ("BackWater"));
		Assert.Equal (new float[] { 0, 4.8f }, Xs ("Bottom"));
		// The first chunk is one of three tier-1 variants, picked at random.
		Assert.Matches ("^Level1_[123]$", scene.fieldTr.GetComponentInChildren<Level> ().name);
		Load (47, "Level3_2");
		Assert.Equal (new float[] { 46, 47, 48, 49, 50, 51 }, Xs ("Stone"));
		Assert.Equal (47, scene.player.transform.position.x);
		// The camera starts 1.5 ahead of the player: 47 + 1.5 = 48.5.
		Assert.Equal (48.5f, scene.cameraMain.transform.position.x);
		Assert.Equal ("Level3_2", scene.fieldTr.GetComponentInChildren<Level> ().name);
	}

	[Fact]
	public void TapJumpsAndATapInTheAirFiresOnTheNextLanding (){
		Load ();
		Do ("tap");
		// A jump rises more steeply than it moves forward.
		Assert.True (Body ().velocity.x > 0 && Body ().velocity.y > Body ().velocity.x);
		Assert.Equal ("Game/dog0_1", scene.player.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Single (Named ("EffectShoot"));
		Assert.Contains ("Sound/shoot", log.ToString ());
		// A tap in the air is held until the next landing, so the second shoot effect appears only
		// after "land".
		Do ("tap", "land");
		Assert.Equal (2, Named ("EffectShoot").Count);
		Assert.True (Body ().velocity.y > 0);
		// A landing with no tap waiting stops the vertical motion.
		Do ("land");
		Assert.Equal (0, Body ().velocity.y);
	}

	[Fact]
	public void LandingScoresAndTheCameraCreepsFasterAsTheScoreRises (){
		float[] lead = new float[2];
		for (int i = 0; i < 2; i++) {
			// Runs once at score 0 and once at 100; each landing moves one unit and adds one
			// point.
			Load (i * 100);
			Do ("tap", "land");
			Assert.Equal (i * 100 + 1, scene.player.transform.position.x);
			Assert.Equal (i * 100 + 1, DataControl.Score);
			Do ("frames 60");
			lead [i] = scene.cameraMain.transform.position.x - scene.player.transform.position.x;
			Assert.True (lead [i] > 1.5f);
		}
		// At the higher score the camera pulls further ahead in the same 60 frames.
		Assert.True (lead [1] > lead [0]);
	}

	[Fact]
	public void ACameraThatGetsAwayWarnsThenEndsTheGame (){
		Load ();
		Do ("tap", "land");
		// The 500-frame cap makes a warning that never appears fail at the next assert instead of
		// looping forever.
		for (int i = 0; i < 500 && !scene.player.hurryup.activeSelf; i++) {
			Do ("frames 1");
		}
		Assert.True (scene.player.hurryup.activeSelf);
		Assert.Null (Popup ());
		Do ("frames 100");
		Assert.NotNull (Popup ());
		Assert.False (scene.player.hurryup.activeSelf);
	}

	[Fact]
	public void StonesWatersAndGroundLeapAheadOfTheCamera (){
		Load ();
		Sprite bottomWater = Named ("BottomWater") [0].GetComponent<SpriteRenderer> ().sprite;
		// Four jumps take the player to x 4; the stones behind the camera have been moved to the
		// front of the row.
		Do ("tap", "land", "tap", "land", "tap", "land", "tap", "land", "frames 100");
		Assert.Equal (new float[] { 4, 5, 6, 7, 8, 9 }, Xs ("Stone"));
		Assert.Equal (new float[] { 4.8f, 9.6f }, Xs ("BackWater"));
		Assert.NotSame (bottomWater, Named ("BottomWater") [1].GetComponent<SpriteRenderer> ().sprite);
		// Bottom moves 0.4 times as far as the camera has moved from 1.5; for example, a camera at
		// 6.5 puts it at 2.
		Assert.Equal (0.4f * (scene.cameraMain.transform.position.x - 1.5f), Xs ("Bottom") [0], 3);
	}

	[Fact]
	public void EnteringAChunkAddsOneTenAheadWithTiersAndNoRepeats (){
		Load ();
		GameObject first = scene.fieldTr.GetComponentInChildren<Level> ().gameObject;
		// The same trigger is sent twice, but together with 30 "enter" commands only 31 chunks are
		// added, so the repeat is ignored.
		first.SendMessage ("OnTriggerEnter2D", scene.player.GetComponent<Collider2D> ());
		first.SendMessage ("OnTriggerEnter2D", scene.player.GetComponent<Collider2D> ());
		for (int i = 0; i < 30; i++) {
			Do ("enter");
		}
		Level[] levels = scene.fieldTr.GetComponentsInChildren<Level> ();
		Assert.Equal (32, levels.Length);
		for (int i = 0; i < levels.Length; i++) {
			Assert.Equal (10 * i, levels [i].transform.position.x);
			// The tier is i/5+1, capped at 5: i=12 gives Level3_ and i=27 gives Level5_.
			Assert.StartsWith ("Level" + System.Math.Min (i / 5 + 1, 5) + "_", levels [i].name);
			// Character 7 is the variant digit after "LevelN_", so neighbouring chunks must differ
			// in variant.
			Assert.True (i == 0 || levels [i].name [7] != levels [i - 1].name [7]);
		}
	}

	[Fact]
	public void AnItemSpeedsUpZoomsAndGildsTheStonesAheadForAWhile (){
		Load ();
		Do ("tap", "land", "item", "frames 20");
		Assert.Equal (1.5f, Time.timeScale);
		Assert.True (scene.player.pointLine.activeSelf);
		Assert.True (scene.cameraMain.orthographicSize < 4);
		// Reads the private static audioSource by reflection to check its pitch.
		AudioSource bgm = (AudioSource)typeof(BgmControl).GetField ("audioSource", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		Assert.True (bgm.pitch > 1);
		// Stones from x 1 onward drop 0.2, from -2.62 to -2.82.
		Assert.All (Named ("Stone").Where (tr => tr.position.x >= 1), tr => Assert.Equal (-2.82f, tr.position.y, 3));
		Assert.Equal (new float[] { 1, 2, 3, 4, 5, 6 }, Xs ("JumpingBoard"));
		Do ("tap", "land", "tap", "land");
		// A second item is placed at 30 so that "item" can be collected again.
		scene.map.MakeItem (30);
		Do ("item");
		Assert.Equal (new float[] { 3, 4, 5, 6 }, Xs ("JumpingGoldBoard"));
		// Seven rounds of 45 frames and a jump let the effect run out, after which speed, zoom and
		// pitch return to normal.
		for (int i = 0; i < 7; i++) {
			Do ("frames 45", "tap", "land");
		}
		Assert.Equal (1, Time.timeScale);
		Assert.False (scene.player.pointLine.activeSelf);
		Assert.Equal (4, scene.cameraMain.orthographicSize);
		Assert.Equal (1, bgm.pitch);
	}

	[Fact]
	public void AGoldBoardPlaysAndBouncesThePlayer (){
		Load ();
		Do ("tap", "land", "item", "board");
		// Hitting the board at x 2 triggers "play" on the second board.
		Assert.Equal ("play", Named ("JumpingBoard") [1].GetComponent<Animator> ().lastTrigger);
		Assert.Equal (2, scene.player.transform.position.x);
		Assert.True (Body ().velocity.y > 0);
		Assert.Equal (2, Named ("EffectBonus").Count);
	}

	[Fact]
	public void ABonusAddsAPointAndShiftsTheBackgroundPerDigit (){
		Load ();
		Do ("bonus");
		Assert.Equal ("1", scene.pointInfo.pointText.text);
		Assert.Empty (Named ("Bonus"));
		for (int i = 0; i < 9; i++) {
			// The point callback is called directly to bring the total to 10; a two-digit score
			// moves pointBg to -30.
			scene.player.resultDelegateAddPoint ();
		}
		Assert.Equal ("10", scene.pointInfo.pointText.text);
		Assert.Equal (-30, scene.pointInfo.pointBg.transform.localPosition.x);
	}

	[Fact]
	public void ATrapIsKickedLooseAndEndsTheGameUnlessTheItemIsOn (){
		Load ();
		// With the item on, the trap is moved onto fieldTr, put on layer 11 and given gravity, and
		// the game goes on.
		Do ("tap", "land", "item", "trap", "tap");
		Transform trap = Named ("TrapColDie") [0];
		Assert.Same (scene.fieldTr, trap.parent);
		Assert.Equal (11, trap.gameObject.layer);
		Assert.Equal (1, trap.GetComponent<Rigidbody2D> ().gravityScale);
		Assert.True (trap.GetComponent<Rigidbody2D> ().velocity.magnitude > 0);
		Assert.True (scene.player.shakeField.activeSelf);
		Assert.Single (Named ("EffectCrash"));
		Assert.Null (Popup ());
		Assert.True (Body ().velocity.y > 0);
		Load ();
		// Without the item, the trap frees the body constraints and the record popup appears.
		Do ("tap", "land", "trap");
		Assert.Equal (RigidbodyConstraints2D.None, Body ().constraints);
		Assert.NotNull (Popup ());
	}

	[Fact]
	public void ANewBestCountsUpAfterAPauseThenOkCloses (){
		Load ();
		// The player ends at 4, which passes the rival score 3, so the rank goes from 3 to 2 and
		// the arrow is shown.
		Do ("rival 10", "rival 3", "tap", "land", "tap", "land", "tap", "land", "tap", "land", "trap");
		NewRecord popup = Popup ();
		Assert.True (popup.rankArrow.activeSelf);
		// After 20 frames nothing has counted yet, and the OK button appears only once counting is
		// done.
		Do ("frames 20");
		Assert.Equal ("3", popup.rankText.text);
		Assert.Equal ("0", popup.scoreText.text);
		Assert.False (popup.okButton.activeSelf);
		Do ("frames 60");
		Assert.Equal ("2", popup.rankText.text);
		Assert.Equal ("4", popup.scoreText.text);
		Assert.Equal (Color.green, popup.rankText.color);
		Assert.True (popup.okButton.activeSelf);
		Do ("ok");
		Assert.Null (Popup ());
		Load ();
		Do ("tap", "land", "trap");
		// A score of 1 shows no arrow.
		Assert.False (Popup ().rankArrow.activeSelf);
	}

	[Fact]
	public void WaterSlowsThePlayerAndKickedTrapsOnlyAfterItsFirstMoment (){
		Load ();
		// Water entered right after the tap leaves gravity unchanged.
		Do ("tap", "water in");
		Assert.Equal (1, Body ().gravityScale);
		Do ("frames 10", "water in");
		// A later entry cuts vertical speed to a third and turns gravity off; "water out" brings
		// the speed back to 4.47.
		Assert.Equal (4.47f / 3, Body ().velocity.y, 2);
		Assert.Equal (0, Body ().gravityScale);
		Assert.Contains ("Sound/die", log.ToString ());
		Do ("water out");
		Assert.Equal (4.47f, Body ().velocity.y, 2);
		Assert.Equal (1, Body ().gravityScale);
		Transform trap = Named ("TrapCol") [0];
		// A trap that has not been kicked splashes and gets gravity 1 on entering water.
		scene.water.gameObject.SendMessage ("OnTriggerEnter2D", trap.GetComponent<Collider2D> ());
		Assert.Equal (1, trap.GetComponent<Rigidbody2D> ().gravityScale);
		Assert.Equal (2, Named ("EffectWater").Count);
		Do ("trap");
		// Once "trap" has run, the same trigger leaves the trap's gravity at 0.
		scene.water.gameObject.SendMessage ("OnTriggerEnter2D", trap.GetComponent<Collider2D> ());
		Assert.Equal (0, trap.GetComponent<Rigidbody2D> ().gravityScale);
	}

	[Fact]
	public void CloudAndWheelTweenAfterTheirStartDelay (){
		Load ();
		// At 45 frames the cloud has not moved yet; by 645 frames it has reached x 5.
		Do ("frames 45");
		Assert.Equal (0, scene.cloudTr.position.x);
		Do ("frames 600");
		Assert.Equal (5, scene.cloudTr.position.x, 3);
		Assert.NotEqual (0, scene.wheelTr.eulerAngles.z);
	}

	[Fact]
	public void EffectsGetTheirSortingOrderAndABareOneLogs (){
		Load ();
		Do ("bonus", "frames 1");
		Assert.Equal (10, Named ("EffectBonus") [0].GetComponent<Renderer> ().sortingOrder);
		// A ParticleSortingOrder on an object with no particle system writes the "particleSystem
		// == null" message.
		new GameObject ("Bare", typeof(ParticleSortingOrder));
		new GameObject ("Sound", typeof(PlaySound)).GetComponent<PlaySound> ().SetSound ("coin");
		Do ("frames 1");
		Assert.Contains ("Bare : particleSystem == null", log.ToString ());
		Assert.Contains ("Sound/coin", log.ToString ());
	}
}
