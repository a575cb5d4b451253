/*
 * Queues ad requests and shows them one at a time through Unity Ads, passing each show's result to
 * the request's callbacks. ShowAdvertising either hands a request to the single registered
 * component or adds it to a static queue. Each show's result callback clears isShowing and starts
 * the next queued request. Awake must have registered an instance before the first ShowAdvertising
 * call, because that call uses it unchecked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

/// <summary>
/// Callbacks for one ad show; any may be null, and a single show result runs at most one of them.
/// </summary>
public class AdvertisingRequest
{
    public Action onFinished;
    public Action onFailed;
    public Action onSkiped;
}

public class Advertising : MonoBehaviour
{
    public bool isTestMode;

    static Queue<AdvertisingRequest> requestQueue = new Queue<AdvertisingRequest>();
    static bool isShowing;

    public static void ShowAdvertising(AdvertisingRequest request)
    {
        // Shown at once only when no ad is showing and nothing is queued.
        if (!isShowing && requestQueue.Count == 0)
            instance.HandleRequest(request);
        else
            requestQueue.Enqueue(request);
    }
    private static Advertising instance;
    public string gameID;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(this);
            return;
        }

        DontDestroyOnLoad(this);

        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize(gameID, isTestMode);
        }
        else
            Debug.Log("Platform not supported");
    }

    public void HandleRequest(AdvertisingRequest request)
    {
        if (!Advertisement.isSupported)
        {
            Message.ShowMessage(new MessageRequest
            {
                Titel = "Advertisement Error",
                Message = () => "We are sorry, advertisment is not supported for your device!",
                ConfirmText = "Ok"
            });
            // Requests still waiting are discarded here, and none of their callbacks run.
            requestQueue.Clear();
            return;
        }

        if (!Advertisement.isInitialized)
        {
            // Starts initialization for a later attempt; this request is not retried, so it has to
            // be requested again.
            Advertisement.Initialize(gameID, isTestMode);

            Message.ShowMessage(new MessageRequest
            {
                Titel = "Advertisement Error",
                Message = () => "AdvertismAent function was not Initialized!\nPlease Try again",
                ConfirmText = "Ok"
            });
            requestQueue.Clear();
            return;
        }

        ShowOptions options = new ShowOptions { pause = true };
        options.resultCallback = result =>
        {
            // Cleared before the callbacks run, so a callback that calls ShowAdvertising while the
            // queue is empty gets its ad shown at once rather than queued.
            isShowing = false;
            switch (result)
            {
                case ShowResult.Failed:
                    if (request.onFailed != null) request.onFailed();
                    break;

                case ShowResult.Skipped:
                    if (request.onSkiped != null) request.onSkiped();
                    break;

                case ShowResult.Finished:
                    if (request.onFinished != null) request.onFinished();
                    break;
            }

            if (requestQueue.Count > 0)
            {
                HandleRequest(requestQueue.Dequeue());
            }
        };
        // Set just before Show so that requests arriving during the ad wait in the queue.
        isShowing = true;
        Advertisement.Show(null, options);
    }
}
