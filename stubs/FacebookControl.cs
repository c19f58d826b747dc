// Stand-in for the Facebook sign-in: nobody is ever signed in here, so there is no user id and no
// picture, and NewRecord keeps the dog's sprite.
using UnityEngine;

public class FacebookControl {

	public static bool IsLoggedIn (){
		return false;
	}
	public static string GetUserId (){
		return null;
	}
	public static Sprite GetPiture (string userId){
		return null;
	}
}
