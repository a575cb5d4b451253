/// <summary>
/// Build indexes of the scenes that are loaded by name; single player (3), multiplayer (4) and
/// zombie mode (5) are loaded by number.
/// </summary>
public static class Scenes
{
	public const int MainMenu = 1;
	public const int Tutorial = 2;
	public const int GameResults = 6;
}
