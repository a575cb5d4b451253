using UnityEngine;
using UnityEngine.UI;

public class SceneFadeInOut : MonoBehaviour
{
	public float fadeSpeed = 1.5f;			// Speed that the screen fades to and from black.
  public bool sceneStarting = true;		// Whether or not the scene is still fading in.
  
  private Image image;
  public bool isFading {get; private set;}
  
  /// <summary>
  /// The image starts enabled and opaque so every scene begins fully black.
  /// </summary>
  void Awake ()
  {
    image = GetComponent<Image>();
    image.enabled = true;
    isFading = true;
  }
  
  void Update ()
  {
    // If the scene is starting...
    if(sceneStarting)
      // ... call the StartScene function.
      StartScene ();
  }
  
  
  void FadeToClear ()
  {
    // Lerp the colour of the texture between itself and transparent.
    image.color = Color.Lerp (image.color, Color.clear, fadeSpeed * Time.deltaTime);
  }
  
  
  void FadeToBlack ()
  {
    // Lerp the colour of the texture between itself and black.
    image.color = Color.Lerp (image.color, Color.black, fadeSpeed * Time.deltaTime);
  }
  
  void StartScene ()
  {
    // Fade the texture to clear.
    FadeToClear();
    
    // If the texture is almost clear...
    if(image.color.a <= 0.05f)
    {
      // ... set the colour to clear and disable the image.
      image.color = Color.clear;
      image.enabled = false;
      
      // The scene is no longer starting.
      sceneStarting = false;
      isFading = false;
    }
  }
  
  
  public void EndScene (int loadScene)
  {
    // Stops the fade-in so it cannot work against the fade-out.
    sceneStarting = false;
    StartCoroutine(FadeOut(loadScene));
  }
  
  public void QuitGame () {
    sceneStarting = false;
    StartCoroutine(FadeOut(-1));
  }
  
  
  System.Collections.IEnumerator FadeOut (int loadScene) {
    image.enabled = true;
    isFading = true;
    while (true) {
      FadeToBlack();
      
      // If the screen is almost black...
      if(image.color.a >= 0.95f) {
        image.color = Color.black;
        // Waits on a black screen while a dialog or message is still showing.
        if (Dialog2Buttons.isShowing || Message.instance.isShowing) {
          yield return 0;
        } else {
          
          // ... load the level.
          
          if (loadScene == -1) {
            Application.Quit();
          } else {
            Application.LoadLevel(loadScene);
            isFading = false;
          }
      
          break;
        }
      }
      yield return 0;
    }
  }
  
}
