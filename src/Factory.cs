/*
 * Loads the Sprite stored under the given Resources path.
 */
using UnityEngine;

public class Factory {

	public static Sprite CreateSprite(string path){
		
		return Resources.Load<Sprite> (path);
	}
}
