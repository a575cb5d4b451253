/*
 * Exposes connection, player and leader state to other code; isConnected and player have private
 * setters, while leader and isLeader can be set from outside.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi;

public class GPObserver
{
    public bool isConnected { get; private set; }

    public string player { get; private set; }

    void Awake()
    {
        player = null;
    }
    void OnPeerJoined()
    {
    }
    void OnDestroy()
    {
    }
    void OnApplicationQuit()
    {
    }

    public string leader { get; set; }
    public bool isLeader { get; set; }

    public void SubmitScore()
    {
        GameResults.Reset();
    }
}
