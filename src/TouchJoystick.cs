using System;
using UnityEngine;

/*
 * On-screen joystick control for touch screen devices.
 * Allows setting of axis via given name.
 */
[RequireComponent(typeof(Collider2D))]
public class TouchJoystick : MonoBehaviour, IPauseable
{
    // The name of the horizontal axis for this joystick.
    public string xAxisName;
    // The name of the vertical axis for this joystick.
    public string yAxisName;
    // Distance that the touch must travel before it is even considered.
    public float deadZone;
    // Invert the x(horizontal) axis value.
    public bool invertXAxis;
    // Invert the y(vertical) axis value.
    public bool invertYAxis;
    // Maximum length at which the background GUI will follow the input.
    public float maxDist;
    // Camera that is rendering the game
    public Camera touchCamera;
    // Reference to the background image
    public Transform backgroundGUI;
    // Reference to the joystick image
    public Transform joystickGUI;
    // whether game is paused
    private bool paused = false;

    // buffer for the touch raycast result
    private RaycastHit2D[] hitResult = new RaycastHit2D[1];
    // initial position of the joystick graphics
    private Vector3 startPos;

    // on script load
    void Start()
    {
        // When a hardware joystick is connected, the touch joystick is hidden, and input comes
        // only from that device.
        if (CustomInput.JoystickConnected())
            gameObject.SetActive(false);
        // Both graphics return to this point when no touch is active. It is read after the
        // deactivation above, so it is still recorded when the joystick starts hidden.
        startPos = joystickGUI.transform.position;
    }

    // process the inputs <Touch>
    void Update()
    {
        // While paused, the axes keep their last values, because nothing here resets them.
        if (paused)
            return;

        // reset the both graphical elements to initial position
        if (Input.touchCount == 0)
        {
            // Once no finger is down, both graphics return to their start point and both axes are
            // zeroed. Without this, a finger lifted off the collider would leave the stick stuck.
            joystickGUI.transform.position = startPos;
            backgroundGUI.transform.position = startPos;
            CustomInput.SetAxis(xAxisName, 0);
            CustomInput.SetAxis(yAxisName, 0);
        }

        // for each touch
        for (int i = 0; i < Input.touchCount; i++)
        {
            // Only the first touch that lands on this joystick's collider drives it, and the rest
            // are ignored for this frame.
            Touch touch = Input.GetTouch(i);
            Ray ray = touchCamera.ScreenPointToRay(touch.position);
            // The buffer holds one hit, so only the first hit is read. Another collider in front
            // of the joystick makes the check below fail.
            int hitCount = Physics2D.GetRayIntersectionNonAlloc(ray, hitResult, 10f);
            RaycastHit2D hit = hitResult[0];

            // update the GUI to new position if the touch hit this joystick
            if (hitCount > 0 && hit.collider == collider2D)
            {
                UpdateGUI(touch.phase, hit);
                break;
            }
        }
    }

    /// <summary>
    /// Handles one touch on the joystick, moving the graphics and writing both axes according to
    /// the touch phase.
    /// </summary>
    private void UpdateGUI(TouchPhase touchPhase, RaycastHit2D hit)
    {
        // The hit point is kept at this object's depth, so the graphics stay in the joystick's
        // plane.
        Vector3 touchPosition = hit.point;
        touchPosition.z = transform.position.z;

        switch (touchPhase)
        {
            // touch begin
            case TouchPhase.Began:
                // On a new touch, the whole joystick recentres under the finger, so input starts
                // from zero wherever the player presses.
                backgroundGUI.position = touchPosition;
                joystickGUI.position = touchPosition;
                break;

            // touch ended
            case TouchPhase.Ended:
                // A touch that ends over the joystick gives the same reset as having no touches at
                // all.
                joystickGUI.transform.position = startPos;
                backgroundGUI.transform.position = startPos;
                CustomInput.SetAxis(xAxisName, 0);
                CustomInput.SetAxis(yAxisName, 0);
                break;

            // touch moving / still touching
            default:
                // Find vector between current touch and the center of the backgroundGUI
                Vector3 backgroundVector = touchPosition - backgroundGUI.position;

                // Get the length of the touch vector, store it as distance.
                float distance = backgroundVector.magnitude;

                //If the distance is greater than maxDist, we will need to move the background, as well as the joystick
                if (distance > maxDist)
                {
                    //Move the background along some vector from the joystick to its center.
                    backgroundGUI.position += backgroundVector.normalized * (distance - maxDist);

                    //Limit the joystick button to the max distance if we've moved it outside the boundaries.
                    backgroundVector = Vector3.ClampMagnitude(backgroundVector, maxDist);
                }

                //Actually move the joystick if we've touched within the background's zone.
                joystickGUI.position = backgroundGUI.position + backgroundVector;

                // The distance is measured before the clamp, so the dead zone compares against the
                // raw finger offset.
                if (distance > deadZone)
                {
                    // Only the stronger axis is sent and the other is zeroed, so the output is
                    // four-way. For example, an offset of (3, 4) normalises to (0.6, 0.8) and sets
                    // only y = 0.8.
                    if (Math.Abs(backgroundVector.normalized.x) > Math.Abs(backgroundVector.normalized.y))
                    {
                        CustomInput.SetAxis(xAxisName, invertXAxis ? -backgroundVector.normalized.x : backgroundVector.normalized.x);
                        CustomInput.SetAxis(yAxisName, 0);
                    }
                    else
                    {
                        CustomInput.SetAxis(xAxisName, 0);
                        CustomInput.SetAxis(yAxisName, invertYAxis ? -backgroundVector.normalized.y : backgroundVector.normalized.y);
                    }
                }
                else
                {
                    CustomInput.SetAxis(xAxisName, 0f);
                    CustomInput.SetAxis(yAxisName, 0f);
                }
                break;
        }
    }

    // Simple debugging aid for showing the maximum allowed touch distance.
    void OnDrawGizmosSelected()
    {
        // Editor-only gizmo, drawn around this object's position rather than the background's
        // current position.
        Gizmos.DrawWireSphere(transform.position, maxDist);
    }

    // Pause the game
    public void Pause()
    {
        paused = true;
    }

    // Resume the game
    public void Resume()
    {
        paused = false;
    }
}
