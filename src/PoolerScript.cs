/// <summary>
/// The multiplayer box pool on the GameController; it is the same pool as MinePoolerScript.
/// </summary>
public class PoolerScript : MinePoolerScript
{
}
