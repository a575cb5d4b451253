/// <summary>
/// Behaviours that freeze while the in-game menu is open or the match has ended.
/// </summary>
public interface IPauseable
{
	void Pause();
	void Resume();
}
