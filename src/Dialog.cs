/*
 * Shows modal dialogs with two or three buttons, fed by DialogRequest objects that carry the
 * title, button labels, callbacks and a Message function. Each dialog class keeps one instance, a
 * static queue and an isShowing flag. ShowDialog displays a request at once only when that class
 * is idle and its queue is empty; otherwise the request waits. Every button click hides the
 * dialog, which shows the next queued request, and then runs the clicked dialog's callback. The
 * two classes keep separate queues, so a two-button and a three-button dialog can be open
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;


/// <summary>
/// Message is a function rather than a string so the shown text is read again every frame and can
/// change while the dialog is open.
/// </summary>
public class DialogRequest
{
    public string Titel;
    public Func<string> Message;

    public string ConfirmText ;
    public string DeclineText ;
    public string CancleText ;

    public Action OnConfirm ;
    public Action OnDeclime ;
    public Action OnCancle ;
    public bool LightRays ;
    public DialogRequest()
    {
        this.Titel = string.Empty;
        this.Message = null;
        this.ConfirmText = string.Empty;
        this.DeclineText = string.Empty;
        this.CancleText = string.Empty;
        this.OnConfirm = null;
        this.OnDeclime = null;
        this.OnCancle = null;
        this.LightRays = false;
    }
}
public class Dialog2Buttons : MonoBehaviour
{
    public AudioClip buttonClickSound;
    /// <summary>
    /// Public and static, so requests can be queued here without the instance; Hide is what takes
    /// them off in order.
    /// </summary>
    public static Queue<DialogRequest> dialogRequests = new Queue<DialogRequest>();
    DialogRequest currentDialog = new DialogRequest();
    static Dialog2Buttons instance;
    GameObject background;
    Button yes, no;
    Text titel, text;
    Text yesButtonText, noButtonText;
    /// <summary>
    /// True from HandleDialog until Hide.
    /// </summary>
    public static bool isShowing
    {
        get;
        private set;
    }
    /// <summary>
    /// shows a dialog message.
    /// <para>If there is a dialog showing then the request will be qued.</para>
    /// </summary>
    /// <param name="request"></param>
    public static void ShowDialog(DialogRequest request)
    {
        if (!isShowing && dialogRequests.Count == 0)
            instance.HandleDialog(request);
        else
            dialogRequests.Enqueue(request);
    }
    public static void HideCurrentDialog()
    {
        if (instance != null)
            instance.Hide();
    }
    void Awake()
    {
        // Duplicates destroy their whole GameObject, so only the first instance's hierarchy and
        // listeners remain.
        DontDestroyOnLoad(this);

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }
        lightrays = transform.FindChild("dialog_2_buttons/lightrays");
        // The dialog_2_buttons child holds the whole dialog, including lightrays, so switching it
        // off hides everything and stops the lightrays animation.
        background = transform.FindChild("dialog_2_buttons").gameObject;
        yes = transform.FindChild("dialog_2_buttons/body/yes").GetComponent<Button>();
        no = transform.FindChild("dialog_2_buttons/body/no").GetComponent<Button>();
        yesButtonText = transform.FindChild("dialog_2_buttons/body/yes/text").GetComponent<Text>();
        noButtonText = transform.FindChild("dialog_2_buttons/body/no/text").GetComponent<Text>();
        titel = transform.FindChild("dialog_2_buttons/body/titel").GetComponent<Text>();
        text = transform.FindChild("dialog_2_buttons/body/text").GetComponent<Text>();

        yes.onClick.AddListener(OnYes_Clicked);
        no.onClick.AddListener(OnNo_Clicked);

    }
    private Transform lightrays;
    private bool pulse;
    void Update()
    {
        // Rotation is a fixed step per frame, so its speed depends on frame rate. The scale pulse
        // grows or shrinks by a factor of 1 ± 0.25·deltaTime each frame. Going from 0.9 to 1.1
        // takes about ln(1.1/0.9)/0.25 ≈ 0.8 s.
        if (lightrays.gameObject.activeInHierarchy)
        {
            lightrays.Rotate(Vector3.forward, -0.05f);
            if (pulse)
            {
                lightrays.localScale *= (1f + Time.deltaTime * 0.25f);
                if (lightrays.localScale.x > 1.1f)
                    pulse = false;
            }
            else
            {
                lightrays.localScale *= (1 - Time.deltaTime * 0.25f);
                if (lightrays.localScale.x < 0.9f)
                    pulse = true;
            }
        }
        // Runs even while hidden, keeping the body text in step with the most recent dialog's
        // Message.
        if (currentDialog.Message != null)
            text.text = currentDialog.Message();
    }
    /// <summary>
    /// Called directly only when idle; otherwise Hide calls it with the next queued request.
    /// </summary>
    public void HandleDialog(DialogRequest dialog)
    {
        currentDialog = dialog;
        titel.text = dialog.Titel;
        yesButtonText.text = dialog.ConfirmText;
        noButtonText.text = dialog.DeclineText;
        titel.text = currentDialog.Titel;
        if (currentDialog.Message != null)
            text.text = currentDialog.Message();
        isShowing = true;
        lightrays.gameObject.SetActive(dialog.LightRays);
        background.SetActive(true);
    }
    /// <summary>
    /// Also used by HideCurrentDialog, which closes the dialog without running any callback but
    /// still advances the queue.
    /// </summary>
    public void Hide()
    {
        isShowing = false;
        background.SetActive(false);

        if (dialogRequests.Count > 0)
            HandleDialog(dialogRequests.Dequeue());

    }
    void OnYes_Clicked()
    {
        // Captured before Hide, because Hide may replace currentDialog with the next queued
        // request. The callback runs after that next dialog is already on screen.
        DialogRequest dialog = currentDialog;
        Hide();
        if (dialog.OnConfirm != null)
            dialog.OnConfirm();
    }
    void OnNo_Clicked()
    {
        DialogRequest dialog = currentDialog;
        Hide();
        if (dialog.OnDeclime!=null)
            dialog.OnDeclime();
    }
}
/// <summary>
/// Same queue and singleton scheme as Dialog2Buttons, with a third button wired to OnCancle and its
/// own static queue and flag.
/// </summary>
public class Dialog3Buttons : MonoBehaviour
{
    public AudioClip buttonClickSound;
    public static Queue<DialogRequest> dialogRequests = new Queue<DialogRequest>();
    DialogRequest currentDialog = new DialogRequest();
    static Dialog3Buttons instance;
    GameObject background;
    Button confirm, decline, cancle;
    Text titel, text;
    Text confirmButtonText, declineButtonText, cancleButtonText;
    public static bool isShowing
    {
        get;
        private set;
    }
    /// <summary>
    /// shows a dialog message.
    /// <para>If there is a dialog showing then the request will be qued.</para>
    /// </summary>
    /// <param name="request"></param>
    public static void ShowDialog(DialogRequest request)
    {
        if (!isShowing && dialogRequests.Count == 0)
            instance.HandleDialog(request);
        else
            dialogRequests.Enqueue(request);
    }
    public static void HideCurrentDialog()
    {
        if (instance != null)
            instance.Hide();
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
            DestroyImmediate(gameObject);
            return;
        }
        lightrays = transform.FindChild("dialog_3_buttons/lightrays");
        background = transform.FindChild("dialog_3_buttons").gameObject;
        confirm = transform.FindChild("dialog_3_buttons/body/confirm").GetComponent<Button>();
        decline = transform.FindChild("dialog_3_buttons/body/decline").GetComponent<Button>();
        cancle = transform.FindChild("dialog_3_buttons/body/cancle").GetComponent<Button>();
        confirmButtonText = transform.FindChild("dialog_3_buttons/body/confirm/text").GetComponent<Text>();
        declineButtonText = transform.FindChild("dialog_3_buttons/body/decline/text").GetComponent<Text>();
        cancleButtonText = transform.FindChild("dialog_3_buttons/body/cancle/text").GetComponent<Text>();
        titel = transform.FindChild("dialog_3_buttons/body/titel").GetComponent<Text>();
        text = transform.FindChild("dialog_3_buttons/body/text").GetComponent<Text>();

        confirm.onClick.AddListener(OnConfirm_Clicked);
        decline.onClick.AddListener(OnDecline_Clicked);
        cancle.onClick.AddListener(OnCancle_Clicked);
    }
    private Transform lightrays;
    private bool pulse;
    void Update()
    {

        if (lightrays.gameObject.activeInHierarchy)
        {
            lightrays.Rotate(Vector3.forward, -0.05f);
            if (pulse)
            {
                lightrays.localScale *= (1f + Time.deltaTime * 0.25f);
                if (lightrays.localScale.x > 1.1f)
                    pulse = false;
            }
            else
            {
                lightrays.localScale *= (1 - Time.deltaTime * 0.25f);
                if (lightrays.localScale.x < 0.9f)
                    pulse = true;
            }
        }

        if (currentDialog.Message != null)
            text.text = currentDialog.Message();
    }
    public void HandleDialog(DialogRequest dialog)
    {
        currentDialog = dialog;
        titel.text = dialog.Titel;
        confirmButtonText.text = dialog.ConfirmText;
        declineButtonText.text = dialog.DeclineText;
        // CancleText is used only here; the two-button dialog ignores it.
        cancleButtonText.text = dialog.CancleText;
        titel.text = currentDialog.Titel;
        if (currentDialog.Message != null)
            text.text = currentDialog.Message();
        isShowing = true;
        lightrays.gameObject.SetActive(dialog.LightRays);
        background.SetActive(true);
    }
    public void Hide()
    {
        isShowing = false;
        background.SetActive(false);

        if (dialogRequests.Count > 0)
            HandleDialog(dialogRequests.Dequeue());

    }
    /// <summary>
    /// Each of the three handlers captures the request before Hide for the same reason as in
    /// Dialog2Buttons.
    /// </summary>
    void OnConfirm_Clicked()
    {
        DialogRequest dialog = currentDialog;
        Hide();
        if (dialog.OnConfirm != null)
            dialog.OnConfirm();
    }
    void OnDecline_Clicked()
    {
        DialogRequest dialog = currentDialog;
        Hide();
        if (dialog.OnDeclime != null)
            dialog.OnDeclime();
    }
    void OnCancle_Clicked()
    {
        DialogRequest dialog = currentDialog;
        Hide();
        if (dialog.OnCancle != null)
            dialog.OnCancle();
    }
}
