using UnityEngine;

public class MovingTexture : MonoBehaviour {

	public Vector2 motion;
	
	// Update is called once per frame
	void Update () 
	{
		// Scaling by deltaTime makes motion an offset per second, independent of frame rate.
		renderer.material.mainTextureOffset += motion * Time.deltaTime;
	}
}
