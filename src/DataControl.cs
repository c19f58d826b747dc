/// <summary>
/// Data shared between scenes: the current score (and the resumed one a run starts from), the
/// first chunk's name (empty: picked by tier) and the selected character.
/// </summary>
public class DataControl {

	public static int Score = 0;
	public static string LevelName = "";
	public static int SelectCharacter = 0;
}
