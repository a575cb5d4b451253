using UnityEngine;

/// <summary>
/// Single-character tags marking the kind of each network message.
/// </summary>
public class GPDataCode
{
    public const char MapInfo = (char)'0';
    public const char StartGame = (char)'1';
    
    public const char InitScenesRequest = (char)'2';
    public const char InitBoxes = (char)'3';
    public const char InitDude = (char)'4';

    public const char TakeDamage = (char)'5';

    public const char LoadedLevelRequest = (char)'6';
    public const char LoadedLevelAnswer = (char)'7';

    public const char DudeUpdate = (char)'8';
}
