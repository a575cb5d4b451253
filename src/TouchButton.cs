/*
 * Drives a named CustomInput button from screen touches and shrinks its graphic while held. Start
 * caches the graphic's scale and turns the object off when a joystick is connected. Update
 * raycasts each touch and reports the button as pressed if any touch hits this object's own
 * collider.
 */
using UnityEngine;

public class TouchButton : MonoBehaviour, IPauseable {

    public string buttonName;
    public float buttonDownSizeFactor = 0.25f;

    public Camera touchCamera;
    public Transform buttonGUI;

    private RaycastHit2D[] hitResult = new RaycastHit2D[1];
    private bool paused;

    private Vector3 startScale;

    void Start() {
        startScale = buttonGUI.localScale;

        if (CustomInput.JoystickConnected()) {
            gameObject.SetActive(false);
        }
    }

    void Update() {
        if (paused)
            return;

        bool set = false;
        for (int i = 0; i < Input.touchCount; i++) {
            Touch t = Input.GetTouch(i);

            Ray ray = touchCamera.ScreenPointToRay(t.position);
            // The one-slot buffer keeps only the first hit within 10 units, so another collider in
            // front hides this button.
            int found = Physics2D.GetRayIntersectionNonAlloc(ray, hitResult, 10f);
            RaycastHit2D hit = hitResult[0];
            if (found > 0 && hit.collider == collider2D) {
                set = true;
                break;
            }
        }

        //visual scale change
        if (set) {
            buttonGUI.localScale = startScale * buttonDownSizeFactor;
        } else {
            buttonGUI.localScale = startScale;
        }

        CustomInput.SetButton(buttonName, set);
    }

    public void Pause() {
        // While paused, Update skips SetButton, so the button keeps the state it last reported.
        paused = true;
    }

    public void Resume() {
        paused = false;
    }

}
