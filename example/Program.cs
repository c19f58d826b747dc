// The start: `dotnet run --project example [score] [levelName]`. The arguments set DataControl as
// the screen before the game would; then each line of standard input is one command, answered by
// one status line.
public class Program {

	public static void Main(string[] args){
		
		if (args.Length > 0) {
			DataControl.Score = int.Parse (args [0]);
		}
		if (args.Length > 1) {
			DataControl.LevelName = args [1];
		}
		GameScene scene = GameScene.Load ();
		System.Console.WriteLine (scene.Status ());
		string line;
		while ((line = System.Console.ReadLine ()) != null) {
			if (line.Trim ().Length > 0) {
				System.Console.WriteLine (scene.Command (line));
			}
		}
	}
}
