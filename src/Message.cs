/*
 * Shows queued one-button message boxes through a single persistent instance. ShowMessage displays
 * a request at once when nothing is queued or showing; otherwise it enqueues the request. Hide
 * shows the next queued request. Pressing OK hides the box and then runs the request's OnConfirm.
 * Update re-evaluates the body text every frame and animates the light rays. ShowMessage needs the
 * static instance set by Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class MessageRequest
{
    public string Titel;
    /// <summary>
    /// A function rather than a string, so the body text can change while the box is shown.
    /// </summary>
    public Func<string> Message;
    public string ConfirmText;
    public string DeclineText;
    public Action OnConfirm;
    public bool lightRays;
    public MessageRequest()
    {
        Titel = string.Empty;
        Message = null;
        ConfirmText = string.Empty;
        DeclineText = string.Empty;
        OnConfirm = null;
        lightRays = false;
    }
}
public class Message : MonoBehaviour
{
    public AudioClip buttonClickSound;
    /// <summary>
    /// Static, so every scene adds to one shared queue.
    /// </summary>
    public static Queue<MessageRequest> messageRequests = new Queue<MessageRequest>();
    public static Message instance;

    Transform lightrays;
    GameObject background;
    Button ok;
    Text titel;
    Text text;
    Text okButtonText;
    bool pulse;

	MessageRequest currentMessage = new MessageRequest();

    public static void ShowMessage(MessageRequest request)
    {
        if (messageRequests.Count == 0 && !instance.isShowing)
        {
            instance.HandleMessage(request);
        }
        else
        {
            messageRequests.Enqueue(request);
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second Message object is destroyed at once, so only the first instance remains.
            DestroyImmediate(gameObject);
            return;
        }

        lightrays = transform.FindChild("message/lightrays");
		background = transform.FindChild ("message").gameObject;
        ok = transform.FindChild("message/body/ok").GetComponent<Button>();
        okButtonText = transform.FindChild("message/body/ok/text").GetComponent<Text>();
        titel = transform.FindChild("message/body/titel").GetComponent<Text>();
        text = transform.FindChild("message/body/text").GetComponent<Text>();

        ok.onClick.AddListener(OnOK_Clicked);
    }

	/// <summary>
	/// Sets only the title and button text. Update fills in the body from the Message function.
	/// </summary>
	public void HandleMessage(MessageRequest message) {
        currentMessage = message;
        titel.text = message.Titel;
        okButtonText.text = message.ConfirmText;
        isShowing = true;
        lightrays.gameObject.SetActive(message.lightRays);
		background.SetActive (true);
    }

    void Update()
    {
        if (lightrays.gameObject.activeInHierarchy)
        {
            // Rotates by a fixed amount each frame, so the spin speed depends on the frame rate.
            lightrays.Rotate(Vector3.forward, -.05f);
            if (pulse)
            {
                // Scale grows 25% per second until x passes 1.1, then shrinks until it falls below
                // 0.9, and the cycle repeats.
                lightrays.localScale *= 1f + Time.deltaTime * .25f;
                if (lightrays.localScale.x > 1.1f)
                    pulse = false;
            }
            else
            {
                lightrays.localScale *= 1f - Time.deltaTime * .25f;
                if (lightrays.localScale.x < .9f)
                    pulse = true;
            }
        }

        // A request with a null Message leaves the previous body text on screen.
        if (currentMessage.Message != null)
        {
            text.text = currentMessage.Message();
        }
    }

	public void Hide() {
		isShowing = false;
        background.SetActive(false);
        if (messageRequests.Count > 0)
        {
            HandleMessage(messageRequests.Dequeue());
        }
    }

    public bool isShowing
    {
        get;
        private set;
    }

    void OnOK_Clicked()
    {
		// Keeps the request because Hide may replace currentMessage with the next queued one.
		MessageRequest message = currentMessage;
		Hide();
        if (message.OnConfirm != null)
        {
            message.OnConfirm();
        }
    }
}
