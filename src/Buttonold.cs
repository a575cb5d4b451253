/*
 * Makes a 3D object act as a push button. Each frame it raycasts the mouse and touches against its
 * own collider, sets the pressed, down and up flags, and plays its AudioSource when a press
 * starts. It eases the object toward a smaller pressed scale and, while blink is on, fades the
 * blink renderer's colours.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Collider))]
public class Buttonold : MonoBehaviour 
{
	public float percentageScaleSize = 0.85f;
	public float scaleSpeed = 10;
	public float blinkSize = 1.5f;
	public float blinkSpeed = 1.5f;
	public Renderer blinkObject;
	public Color blinkColor;
	public Camera camera;

	private Vector3 normalScale;
	private Vector3 pressedScale;
	private float scaleTime;
	private float blinkTimer;
	private bool blinkSate;
    public bool pressed { get; private set; }
    public bool up { get; private set; }
    public bool down { get; private set; }
    public bool blink { get; set; }

	void Start () 
	{
		normalScale = transform.localScale;
		pressedScale = normalScale *percentageScaleSize;
	}

	void Update ()
    {
        // Cleared every frame, so down and up last only for the frame of the event.
        down = up = pressed = false;
        MouseInput();
        TouchInput();

		// With scaleSpeed 10 a full change takes 0.1 s, shrinking to 0.85 of the start scale by
		// default.
		if(pressed)
			scaleTime = Mathf.Clamp01(scaleTime +Time.deltaTime*scaleSpeed);
		else
			scaleTime = Mathf.Clamp01(scaleTime -Time.deltaTime*scaleSpeed);
		transform.localScale = Vector3.Lerp(normalScale,pressedScale,scaleTime);

		if(blinkObject!= null)
		{
			if(blink)
			{
				if(blinkSate)
					blinkTimer -= Time.deltaTime*blinkSpeed;
				else
					blinkTimer += Time.deltaTime*blinkSpeed;

				blinkTimer = Mathf.Clamp01(blinkTimer);

				// Clamp01 lands the timer exactly on 0 or 1, so this equality reverses direction;
				// blinkSpeed 1.5 gives about 0.67 s per fade.
				if(blinkTimer == 0 || blinkTimer == 1)
					blinkSate = !blinkSate;
			}
			else
			{
				blinkTimer = 0;
			}

			foreach(Material material in blinkObject.materials)
			{
				material.color = Color.Lerp(Color.white,blinkColor,blinkTimer);
			}
		}
	}

	void TouchInput()
	{
		for( int i=0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			RaycastHit hit;
			Ray ray = camera.ScreenPointToRay(touch.position);
            bool result = Physics.Raycast(ray, out hit);

            if (result && hit.collider == collider)
            {
                // Touch is read after the mouse, so a hitting touch overrides the mouse flags.
                // Only the first touch on the collider counts.
                down = (touch.phase == TouchPhase.Began);
                up = (touch.phase == TouchPhase.Ended);

                if (touch.phase == TouchPhase.Began)
                {
                    audio.Play();
                }

                pressed = true;
                break;

            }
		}
	}

	void MouseInput()
	{
		RaycastHit hit;
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		bool result = Physics.Raycast(ray,out hit);

		if(result && hit.collider == collider)
		{
			down = Input.GetMouseButtonDown(0);
			up = Input.GetMouseButtonUp(0);

			if (down)
				audio.Play();

			// The ray is cast even with no button held, but pressed is true only while the left
			// button is down over the collider.
			pressed = Input.GetMouseButton(0);
		}
	}
}
