// Stand-in for the iTween tweening library: Hash, MoveBy and RotateBy with linear easing and the
// loop types none, loop and pingPong, played frame by frame by a component on the target.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType {
		linear
	}
	public enum LoopType {
		none,
		loop,
		pingPong
	}

	private Vector3 amount;
	private bool isRotate;
	private float time;
	private float delay;
	private LoopType loopType;
	private float playTime;
	private Vector3 moved;

	/// <summary>
	/// Keys are taken by their text, so an enum value such as x names the axis "x".
	/// </summary>
	public static Hashtable Hash (params object[] args){

		Hashtable hash = new Hashtable ();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash [args [i].ToString ()] = args [i + 1];
		}
		return hash;
	}
	public static void MoveBy (GameObject target, Hashtable args){
		Add (target, args, false);
	}
	/// <summary>
	/// The amount counts whole turns: 0.5 is 180 degrees.
	/// </summary>
	public static void RotateBy (GameObject target, Hashtable args){
		Add (target, args, true);
	}
	private static void Add (GameObject target, Hashtable args, bool isRotate){

		iTween com = target.AddComponent<iTween> ();
		com.amount = new Vector3 (Get (args, "x"), Get (args, "y"), Get (args, "z")) * (isRotate ? 360 : 1);
		com.isRotate = isRotate;
		com.time = Get (args, "time");
		com.delay = Get (args, "delay");
		com.loopType = args.ContainsKey ("loopType") ? (LoopType)args ["loopType"] : LoopType.none;
	}
	private static float Get (Hashtable args, string key){
		return args.ContainsKey (key) ? System.Convert.ToSingle (args [key]) : 0;
	}

	private void Update (){

		playTime += Time.deltaTime;
		if (playTime < delay) {
			return;
		}
		float t = time > 0 ? (playTime - delay) / time : 1;
		if (loopType == LoopType.loop) {
			t %= 1;
		} else if (loopType == LoopType.pingPong) {
			t %= 2;
			t = t > 1 ? 2 - t : t;
		} else if (t > 1) {
			t = 1;
		}
		Vector3 step = amount * t - moved;
		moved = amount * t;
		if (isRotate) {
			transform.eulerAngles = transform.eulerAngles + step;
		} else {
			transform.position = transform.position + step;
		}
		if (loopType == LoopType.none && t >= 1) {
			Destroy (this);
		}
	}
}
