/*
 * Sizes the GUI texture to a scaled share of screen width, keeping its aspect ratio, and centres
 * it on screen plus offset.
 */
using UnityEngine;

public class ScreenSizeAdaption : MonoBehaviour {

	public Vector2 offset;
	public Vector2 scale;
	
	void Awake () {
		
		float width = Screen.width * scale.x;
		float height = (guiTexture.texture.height * Screen.width / guiTexture.texture.width) * scale.y;
		
		guiTexture.pixelInset = new Rect(
			offset.x + (Screen.width - width) / 2,
			offset.y + (Screen.height - height) / 2,
			width,
			height);
	}
}
