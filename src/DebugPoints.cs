/*
 * Every frame rebuilds a multiline summary of the static GameResults counters, one labeled count
 * per line, and writes it to the MobileDebug instance's text.
 */
using UnityEngine;

public class DebugPoints : MonoBehaviour
{
	void Update()
	{
		string text = string.Empty;
		
		text += "Destroyed Boxes: " +  GameResults.destroyedBoxes + "\n";
		text += "Destroyed Bombs: " +  GameResults.destroyedBombs + "\n";
		text += "Destroyed Items: " +  GameResults.collectedItems+ "\n";
		text += "Placed Bombs: " +  GameResults.placedBombs + "\n";
		text += "Kills: " +  GameResults.kills + "\n";
		text += "Own Kill: " +  GameResults.ownKill + "\n";
		text += "Hits: " +  GameResults.hits + "\n";
		text += "Own Hits: " +  GameResults.ownHit + "\n";
		
		MobileDebug.instance.text = text;
	}
}
