/*
 * Mirrors one dude over the network, in one of two roles chosen by tag in Start. The local dude
 * streams its pose on a timer and forwards bomb, power-up, damage and skin events to all peers. A
 * "NetworkPlayer" proxy keeps only messages from its own participant: poses go into a time-ordered
 * buffer that FixedUpdate replays slightly in the past, and events are replayed through the same
 * PlayerAction, PlayerHealthScript and DudeSkins components. Both roles re-attach their room
 * handlers whenever the listener instance changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DudeNetworkProxy : MonoBehaviour
{
    /// <summary>
    /// One received pose. CompareTo negates the timestamp comparison, so a later pose compares as
    /// smaller; the rest of the class reads index 0 as the newest pose and the last index as the
    /// oldest.
    /// </summary>
    struct State : System.IComparable<State>
    {
        public double timestamp;
        // the positions
        public Vector3 pos;
        public Quaternion rot;
        public float speed;

        public int CompareTo(State other)
        {
            return -timestamp.CompareTo(other.timestamp);
        }
    }

    public string myPartisipiantID;
    public string partisipiantID;

    private Animator anim;
    private HashIDs hash;
    private PlayerAction playerAction;
    private PlayerHealthScript healthScript;
    private BombPoolerScript bombpooler;
    private DudeSkins dudeSkins;
    private GPMultiplayerGameManager multiplayerManager;

    /// <summary>
    /// True only after Setup has run on the local dude; FixedUpdate leaves the rigidbody alone
    /// while it is set.
    /// </summary>
    private bool isPlayer;
    public string playerName;

    // buffers incoming updates
    public double m_InterpolationBackTime = 0.1;
    /// <summary>
    /// How far past the newest pose FixedUpdate keeps extrapolating; beyond this the body stays
    /// where it was last put.
    /// </summary>
    public double m_ExtrapolationLimit = 0.5;
    /// <summary>
    /// Holds at most 20 poses; HandlePoseUpdate drops the oldest before inserting once it is full.
    /// </summary>
    SortedList<State> m_BufferedState = new SortedList<State>(20);

    /// <summary>
    /// Seconds between pose messages in SendPose.
    /// </summary>
    public float sendRate = 0.25f;

    // Use this for initialization
    void Start ()
    {
        playerAction = GetComponent<PlayerAction>();
        healthScript = GetComponent<PlayerHealthScript>();
        bombpooler = GetComponent<BombPoolerScript>();
        dudeSkins = GetComponent<DudeSkins>();

        anim = GetComponent<Animator>();
        hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();

        multiplayerManager = GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<GPMultiplayerGameManager>();

        // Remote proxies listen for incoming messages; the local dude instead listens to its own
        // gameplay events and sends them. In both roles the InstanceChanged handler is called once
        // by hand so it attaches to the listener instance that already exists.
        if (tag == "NetworkPlayer")
        {
            GPMultiplayerListener.InstanceChanching += GPMultiplayerListener_InstanceChanchingNetPlayer;
            GPMultiplayerListener.InstanceChanged += GPMultiplayerListener_InstanceChangedNetPlayer;

            GPMultiplayerListener_InstanceChangedNetPlayer();

            isPlayer = false;

            transform.FindChild("canvas/background/text").GetComponent<Text>().text = playerName;
            transform.FindChild("canvas/background/text_shadow").GetComponent<Text>().text = playerName;
        }
        else
        {
            GPMultiplayerListener.InstanceChanching += GPMultiplayerListener_InstanceChanchingPlayer;
            GPMultiplayerListener.InstanceChanged += GPMultiplayerListener_InstanceChangedPlayer;

            GPMultiplayerListener_InstanceChangedPlayer();

            playerAction.OnPlaceBomb += OnPlaceBomb;
            playerAction.OnCollectPowerUp += OnCollectPowerUp;

            healthScript.OnTakeDamage += OnTakeDamage;

            // Sending is held back by half a second; until Setup runs, isPlayer stays false, but
            // the buffer is empty, so FixedUpdate returns early.
            Invoke("Setup", 0.5f);
        }
    }

    void Setup()
    {
        // Announces this dude's head, body and bomb skins to every peer; the bomb skin is read
        // from a pooled bomb.
        GPMultiplayerListener.SendMessageToAll(true, new GPSkins()
        {
            dudeHeadSkin = dudeSkins.headSkin,
            dudeBodySkin = dudeSkins.bodySkin,
            bombSkin = bombpooler.GetPooledObject().GetComponent<BombSkins>().skin
        });
        
        StartCoroutine(SendPose());

        isPlayer = true;
    }

    void OnDestroy()
    {
        // The object does not record its role here, so it detaches both handler sets from the
        // current instance and unsubscribes both pairs. Removing a delegate that was never added
        // does nothing in C#.
        GPMultiplayerListener_InstanceChanchingNetPlayer();
        GPMultiplayerListener_InstanceChanchingPlayer();

        GPMultiplayerListener.InstanceChanching -= GPMultiplayerListener_InstanceChanchingNetPlayer;
        GPMultiplayerListener.InstanceChanged -= GPMultiplayerListener_InstanceChangedNetPlayer;

        GPMultiplayerListener.InstanceChanching -= GPMultiplayerListener_InstanceChanchingPlayer;
        GPMultiplayerListener.InstanceChanged -= GPMultiplayerListener_InstanceChangedPlayer;
    }

    /// <summary>
    /// The Chanching/Changed pairs move subscriptions from the old listener instance to the new
    /// one. Only the NetPlayer pair adds OnRealTimeMessageReceived.
    /// </summary>
    void GPMultiplayerListener_InstanceChanchingPlayer()
    {
        if (GPMultiplayerListener.Instance == null)
        {
            return;
        }

        GPMultiplayerListener.Instance.OnLeftRoom -= OnLeftRoom;
        GPMultiplayerListener.Instance.OnPeersDisconnected -= OnPeersDisconnected;
    }

    void GPMultiplayerListener_InstanceChangedPlayer()
    {
        if (GPMultiplayerListener.Instance == null)
        {
            return;
        }

        GPMultiplayerListener.Instance.OnLeftRoom += OnLeftRoom;
        GPMultiplayerListener.Instance.OnPeersDisconnected += OnPeersDisconnected;
    }

    void GPMultiplayerListener_InstanceChanchingNetPlayer()
    {
        if (GPMultiplayerListener.Instance == null)
        {
            return;
        }

        GPMultiplayerListener.Instance.OnLeftRoom -= OnLeftRoom;
        GPMultiplayerListener.Instance.OnPeersDisconnected -= OnPeersDisconnected;
        GPMultiplayerListener.Instance.OnRealTimeMessageReceived -= OnRealTimeMessageReceived;
    }

    void GPMultiplayerListener_InstanceChangedNetPlayer()
    {
        if (GPMultiplayerListener.Instance == null)
        {
            return;
        }

        GPMultiplayerListener.Instance.OnLeftRoom += OnLeftRoom;
        GPMultiplayerListener.Instance.OnPeersDisconnected += OnPeersDisconnected;
        GPMultiplayerListener.Instance.OnRealTimeMessageReceived += OnRealTimeMessageReceived;
    }

    IEnumerator SendPose()
    {
        // Waits 2 s, then sends a pose every sendRate seconds until the coroutine is stopped, for
        // instance by OnLeftRoom. Pose messages pass false as the first argument, unlike the
        // one-off events, which pass true.
        yield return new WaitForSeconds(2);

        while (true)
        {
            GPDudePose data = new GPDudePose();
            data.timestamp = multiplayerManager.referenceTime;
            data.pos = new GPVector3(rigidbody.position);
            data.rot = new GPQuaternion(rigidbody.rotation);
            data.speed = anim.GetFloat(hash.speedFloat);

            GPMultiplayerListener.SendMessageToAll(false, data);

            yield return new WaitForSeconds(sendRate);
        }
    }

    void FixedUpdate ()
    {
        if (isPlayer || m_BufferedState.Count <= 0)
        {
            return;
        }

        float partisipiantPing = 0;

        if (multiplayerManager.pings.ContainsKey(partisipiantID))
        {
            partisipiantPing = multiplayerManager.pings[partisipiantID];
        }
        
        // Example: a reference time of 10.0, a back time of 0.1 and a ping of 0.05 give a target
        // time of 9.95.
        double interpolationTime = multiplayerManager.referenceTime - m_InterpolationBackTime + partisipiantPing;
        // The newest pose is still ahead of the target time, so interpolate; otherwise the target
        // time has passed every buffered pose and the code extrapolates.
        if (m_BufferedState[0].timestamp > interpolationTime)
        {
            for (int i = 0; i < m_BufferedState.Count; i++)
            {
                // Walks from newest to oldest to find the first pose at or before the target. That
                // pose is lhs and its newer neighbour is rhs. Example: lhs 9.75, rhs 10.0 and
                // target 9.85 give 0.1 / 0.25 = 0.4. With one pose, rhs equals lhs, the length is
                // 0 and the body snaps to it. If even the oldest pose is newer than the target,
                // the lerp value is negative and Unity's Lerp/Slerp clamp it to 0, giving the
                // oldest pose.
                if (m_BufferedState[i].timestamp <= interpolationTime || i == m_BufferedState.Count - 1)
                {
                    State rhs = m_BufferedState[Mathf.Max(i - 1, 0)];
                    State lhs = m_BufferedState[i];

                    double length = rhs.timestamp - lhs.timestamp;
                    float lerpValue = 0.0f;
                    if (length > 0.0001)
                    {
                        lerpValue = (float)((interpolationTime - lhs.timestamp) / length);
                    }

                    rigidbody.position = Vector3.Lerp(lhs.pos, rhs.pos, lerpValue);
                    rigidbody.rotation = Quaternion.Slerp(lhs.rot, rhs.rot, lerpValue);

                    anim.SetFloat(hash.speedFloat, Mathf.Lerp(lhs.speed, rhs.speed, lerpValue));

                    return;
                }
            }
        }
        else if (m_BufferedState.Count > 1) // extrapolate
        {
            State rhs = m_BufferedState[0];
            State lhs = m_BufferedState[1];

            float extrapolationLength = (float)(interpolationTime - rhs.timestamp);

            // This only runs up to m_ExtrapolationLimit past the newest pose; after that the body
            // stays where it was last put. Example: x 4 at 9.75 and x 5 at 10.0, 0.1 s past, give x 5.4.
            if (extrapolationLength < m_ExtrapolationLimit)
            {
                rigidbody.position = rhs.pos + (rhs.pos - lhs.pos) / (float)(rhs.timestamp - lhs.timestamp)
                    * extrapolationLength;
                rigidbody.rotation = rhs.rot;
            }
        }
    }

    void OnPlaceBomb(BombScript bomb)
    {
        GPPlaceBomb data = new GPPlaceBomb();
        data.timestamp = multiplayerManager.referenceTime;
        data.pos = new GPVector3(bomb.transform.position);

        GPMultiplayerListener.SendMessageToAll(true, data);
    }

    void OnCollectPowerUp(PowerUp powerUp)
    {
        GPCollectPowerUp data = new GPCollectPowerUp();
        data.pos = new GPVector3(powerUp.transform.position);
        data.powerUp = powerUp.type;

        GPMultiplayerListener.SendMessageToAll(true, data);
    }

    void OnTakeDamage(BombScript bomb, float damage)
    {
        GPDudeDamage data = new GPDudeDamage();
        data.damage = damage;
        data.partisipiant = bomb.owner.GetComponent<DudeNetworkProxy>().partisipiantID;

        GPMultiplayerListener.SendMessageToAll(true, data);
    }

    void OnRealTimeMessageReceived(bool isReliable, string senderId, BaseTransport data)
    {
        // Every remote proxy receives every message, so each one keeps only those sent by the
        // participant it represents.
        if (senderId != partisipiantID)
        {
            return;
        }

        if (data is GPDudePose)
        {
            HandlePoseUpdate(data as GPDudePose);
        }
        else if (data is GPPlaceBomb)
        {
            HandlePlaceBomb(data as GPPlaceBomb);
        }
        else if (data is GPCollectPowerUp)
        {
            HandleCollectPowerUp(data as GPCollectPowerUp);
        }
        else if (data is GPDudeDamage)
        {
            HandleDudeDamage(data as GPDudeDamage);
        }
        else if (data is GPSkins)
        {
            HandleSkins(isReliable, data as GPSkins);
        }
    }

    void OnPeersDisconnected(string[] partisipiants)
    {
        foreach (string p in partisipiants)
        {
            if (p != partisipiantID)
            {
                continue;
            }

            // A departed peer's dude is killed by dealing one more than its remaining health.
            // Disabling the component stops FixedUpdate from moving the body.
            healthScript.TakeDamage(healthScript.health + 1);
            enabled = false;

            break;
        }
    }

    void OnLeftRoom()
    {
        // Stops the SendPose loop. Every dude except the one tagged "Player" is then killed the
        // same way as on a peer disconnect.
        StopAllCoroutines();
        enabled = false;

        if (tag != "Player")
        {
            healthScript.TakeDamage(healthScript.health + 1);
        }
    }

    void HandlePoseUpdate(GPDudePose data)
    {
        // At capacity, the last entry, which is the oldest pose, is dropped so the new pose always
        // fits.
        if (m_BufferedState.Count == m_BufferedState.Capacity)
        {
            m_BufferedState.RemoveAt(m_BufferedState.Count - 1);
        }
        State state;
        state.timestamp = data.timestamp;
        state.pos = data.pos.Vector;
        state.rot = data.rot.Quat;
        state.speed = data.speed;
        m_BufferedState.SortedInsert(state);
    }

    void HandlePlaceBomb(GPPlaceBomb data)
    {
        // A time delta of 0 gives the bomb this dude's full fuse time. Because it is placed
        // through this proxy's own PlayerAction, its owner is this dude.
        playerAction.PlaceBomb(data.pos.Vector, 0);
    }

    void HandleCollectPowerUp(GPCollectPowerUp data)
    {
        // Applies the stat gain first, then hides the matching pickup. The match is by position,
        // so a pickup counts only if it lies where the sender reported it; Unity's Vector3 ==
        // allows a tiny tolerance.
        playerAction.CollectPowerUp(data.powerUp);

        foreach (GameObject item in GameObject.FindGameObjectsWithTag("PowerUp"))
        {
            if (item.transform.position != data.pos.Vector)
            {
                continue;
            }

            item.SendMessage("SetInaktive");
            break;
        }
    }

    void HandleDudeDamage(GPDudeDamage data)
    {
        // The damage always lands on this proxy's dude. Stats are counted only when the bomb's
        // owner is the local participant; damage to the dude tagged "Player" counts as own kills
        // or hits.
        healthScript.TakeDamage(data.damage);

        if (data.partisipiant != myPartisipiantID)
        {
            return;
        }

        if (healthScript.health <= 0)
        {
            if (tag == "Player")
            {
                GameResults.ownKill++;
            }
            else
            {
                GameResults.kills++;
            }
        }
        else
        {
            if (tag == "Player")
            {
                GameResults.ownHit++;
            }
            else
            {
                GameResults.hits++;
            }
        }
    }

    void HandleSkins(bool isReliable, GPSkins data)
    {
        dudeSkins.SetBodySkin(data.dudeBodySkin);
        dudeSkins.SetHeadSkin(data.dudeHeadSkin);
        
        // Bombs come from the pool, so every pooled bomb is reskinned to match the sender's
        // choice.
        foreach (GameObject item in bombpooler.GetPooledObjects())
        {
            item.GetComponent<BombSkins>().SetSkin(data.bombSkin);
        }
    }
}
