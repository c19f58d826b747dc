/*
 * Builds each of the game's objects in code under a given parent and returns it, through one
 * private Make that creates the GameObject with its components and parents it; the four effects
 * share MakeEffect. The names are what other code finds them by: GameScene's commands and status
 * line search the field for Stone, JumpingGoldBoard, JumpingBoard, TrapCol, Bonus and ItemCol by
 * exact name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes each prefab under its parent. The prefab assets are not shipped, so each is built in code
/// with the objects and components the scripts look for.
/// </summary>
public class PrefabControl {

	public static GameObject MakeLevel(Transform parent, string name){
		
		// The children's localPosition is set after parenting, so they sit relative to the chunk:
		// a chunk at x 10 puts its trap at 15,-2 and its bonus at 17,0, and both follow the chunk
		// when it moves.
		GameObject obj = Make (parent, name, typeof(Level), typeof(BoxCollider2D));
		GameObject trap = Make (obj.transform, "TrapCol", typeof(Rigidbody2D), typeof(BoxCollider2D));
		trap.transform.localPosition = new Vector3 (5, -2, 0);
		Make (obj.transform, "Bonus", typeof(BoxCollider2D)).transform.localPosition = new Vector3 (7, 0, 0);
		return obj;
	}
	public static GameObject MakeStone(Transform parent){
		
		return Make (parent, "Stone", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(MoveObject));
	}
	public static GameObject MakeJumpingBoard(Transform parent){
		
		// The parent carries the collider that a board contact targets; its child JumpingBoard
		// carries the sprite and Animator and is what the status line lists.
		GameObject obj = Make (parent, "JumpingGoldBoard", typeof(Rigidbody2D), typeof(BoxCollider2D));
		Make (obj.transform, "JumpingBoard", typeof(SpriteRenderer), typeof(Animator));
		return obj;
	}
	public static GameObject MakeItem(Transform parent){
		
		// The Item object has no collider of its own; its child ItemCol does, and that is what an
		// item trigger hands the player.
		GameObject obj = Make (parent, "Item");
		Make (obj.transform, "ItemCol", typeof(BoxCollider2D));
		return obj;
	}
	public static GameObject MakeBackWater(Transform parent){
		
		return Make (parent, "BackWater", typeof(SpriteRenderer), typeof(MoveObject));
	}
	public static GameObject MakeFrontWater(Transform parent){
		
		return Make (parent, "FrontWater", typeof(SpriteRenderer), typeof(MoveObject));
	}
	public static GameObject MakeBottomWater(Transform parent){
		
		return Make (parent, "BottomWater", typeof(SpriteRenderer), typeof(MoveObject));
	}
	public static GameObject MakeBottom(Transform parent){
		
		return Make (parent, "Bottom", typeof(SpriteRenderer), typeof(MoveObject));
	}
	public static GameObject MakeEffectBonus(Transform parent){
		
		return MakeEffect (parent, "EffectBonus");
	}
	public static GameObject MakeEffectShoot(Transform parent){
		
		return MakeEffect (parent, "EffectShoot");
	}
	public static GameObject MakeEffectCrash(Transform parent){
		
		return MakeEffect (parent, "EffectCrash");
	}
	public static GameObject MakeEffectWater(Transform parent){
		
		return MakeEffect (parent, "EffectWater");
	}
	public static GameObject MakeNewRecord(Transform parent){
		
		GameObject obj = Make (parent, "NewRecord", typeof(NewRecord));
		NewRecord com = obj.GetComponent<NewRecord> ();
		com.character = Make (obj.transform, "Character", typeof(Image)).GetComponent<Image> ();
		com.rankText = Make (obj.transform, "RankText", typeof(Text)).GetComponent<Text> ();
		com.scoreText = Make (obj.transform, "ScoreText", typeof(Text)).GetComponent<Text> ();
		com.rankArrow = Make (obj.transform, "RankArrow");
		com.scoreArrow = Make (obj.transform, "ScoreArrow");
		com.okButton = Make (obj.transform, "OkButton");
		// The OK button starts hidden; GameScene's ok command refuses until NewRecord shows it.
		com.okButton.SetActive (false);
		return obj;
	}
	public static void RemoveObject(GameObject obj){
		
		Object.Destroy (obj);
	}
	//---------------------------------
	private static GameObject MakeEffect(Transform parent, string name){
		
		GameObject obj = Make (parent, name, typeof(ParticleSystem), typeof(ParticleSystemRenderer), typeof(ParticleSortingOrder));
		obj.GetComponent<ParticleSortingOrder> ().sortingOrder = 10;
		return obj;
	}
	/// <summary>
	/// SetParent keeps the world position, so a new object sits at the world origin until its
	/// localPosition is set.
	/// </summary>
	private static GameObject Make(Transform parent, string name, params System.Type[] types){
		
		GameObject obj = new GameObject (name, types);
		obj.transform.SetParent (parent);
		return obj;
	}
}
