/// <summary>
/// Tag names used by the scripts.
/// </summary>
public static class Tags
{
	public const string gameController = "GameController";
	public const string player = "Player";
	public const string node = "Node";
	public const string fader = "Fader";
	public const string bomb = "Bomb";
}
