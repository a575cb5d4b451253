/*
 * Turns touch drags into the two CustomInput axes each frame. A touch's start point is stored when
 * it begins, and each move sets an axis to the pixel offset from that point once it passes
 * minDistance. A still, lifted or cancelled touch, or no touch at all, sets both axes to zero.
 */
using UnityEngine;

public class Swipe : MonoBehaviour {

    //input axes
    public string xAxisName;
    public string yAxisName;

    //dist that changes input
    public float minDistance;

    /// <summary>
    /// Shared by every touch, so a second finger that begins later overwrites the first finger's
    /// start point.
    /// </summary>
    private Vector2 touchstart;

    void Update() {

        //if we lift our touch, stop moving
        if (Input.touchCount == 0) {
            CustomInput.SetAxis(xAxisName, 0);
            CustomInput.SetAxis(yAxisName, 0);
        }

        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            switch (touch.phase) {

                case TouchPhase.Began:
                    touchstart = touch.position;
                    break;

                case TouchPhase.Moved:
                    // The axis gets the raw pixel offset, not a -1..1 value. A start of (100,200)
                    // moved to (160,205) with minDistance 20 sets x to 60 and leaves y at its last
                    // value.
                    Vector2 dragdist = touch.position - touchstart;

                    //trigger left/right events
                    if (Mathf.Abs(dragdist.x) > minDistance)
                        CustomInput.SetAxis(xAxisName, dragdist.x);

                    //trigger up/down events
                    if (Mathf.Abs(dragdist.y) > minDistance)
                        CustomInput.SetAxis(yAxisName, dragdist.y);

                    break;

                case TouchPhase.Stationary:
                case TouchPhase.Ended:
                case TouchPhase.Canceled:

                    //trigger idle state
                    CustomInput.SetAxis(xAxisName, 0);
                    CustomInput.SetAxis(yAxisName, 0);

                    break;
            }
        }
    }
}
