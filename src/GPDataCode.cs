/*
 * Nine distinct char constants, '0' to '8', each naming one kind of data exchange, so a single
 * character can tell them apart.
 */
using UnityEngine;

public class GPDataCode
{
    public const char MapInfo = '0';
    public const char StartGame = '1';
    
    public const char InitScenesRequest = '2';
    public const char InitBoxes = '3';
    public const char InitDude = '4';

    public const char TakeDamage = '5';

    public const char LoadedLevelRequest = '6';
    public const char LoadedLevelAnswer = '7';

    public const char DudeUpdate = '8';
}
