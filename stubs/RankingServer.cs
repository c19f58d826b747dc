// Stand-in for the game's ranking server: keeps this player's best and other players' bests in
// memory and answers a sent score with the rank and best before and after it, as JSON text.
using System.Collections.Generic;
using LitJson;

public class RankingServer {

	private static int best;
	private static List<int> rivals = new List<int> ();

	public static void Clear (){
		best = 0;
		rivals.Clear ();
	}
	public static void AddRival (int rivalBest){
		rivals.Add (rivalBest);
	}
	public static string SendScore (int score){

		JsonData reply = new JsonData ();
		reply ["BEFORE_RANK"] = GetRank (best);
		reply ["BEFORE_SCORE"] = best;
		if (score > best) {
			best = score;
		}
		reply ["AFTER_RANK"] = GetRank (best);
		reply ["AFTER_SCORE"] = best;
		return reply.ToJson ();
	}
	/// <summary>
	/// 1 + the number of other players' bests above score.
	/// </summary>
	private static int GetRank (int score){
		return 1 + rivals.FindAll (rival => rival > score).Count;
	}
}
