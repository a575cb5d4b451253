using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Xml.Serialization;

/// <summary>
/// Base type for serializable network payloads.
/// </summary>
[System.Serializable]
public abstract class BaseTransport
{
}

[System.Serializable]
public class GPDudePose : BaseTransport
{
    /// <summary>
    /// Time the pose was sampled, used to order pose updates.
    /// </summary>
    public double timestamp;
    public float speed;
    public GPVector3 pos;
    public GPQuaternion rot;
}

[System.Serializable]
public class GPDudeDamage : BaseTransport
{
    public float damage;
    public string partisipiant;
}

[System.Serializable]
public class GPCollectPowerUp : BaseTransport
{
    public PowerUps powerUp;
    public GPVector3 pos;
}

[System.Serializable]
public class GPVector3 : BaseTransport
{
    public float x;
    public float y;
    public float z;

    public GPVector3() {}
    public GPVector3(Vector3 vector)
    {
        x = vector.x;
        y = vector.y;
        z = vector.z;
    }

    public Vector3 Vector
    {
        get { return new Vector3(x, y, z); }
    }
}

[System.Serializable]
public class GPQuaternion : BaseTransport
{
    public float x;
    public float y;
    public float z;
    public float w;

    public GPQuaternion(Quaternion quaternion)
    {
        x = quaternion.x;
        y = quaternion.y;
        z = quaternion.z;
        w = quaternion.w;
    }

    public Quaternion Quat
    {
        get { return new Quaternion(x, y, z, w); }
    }
}

[System.Serializable]
public class GPGameSetup : BaseTransport
{
    public int mapId;
    /// <summary>
    /// Cells of the 17 x 11 grid, index x + y * 17.
    /// </summary>
    public bool[] spawnedBoxes;
    public PowerUps?[] spawnedPowerUp;
    /// <summary>
    /// Spawn point of each participant, in participant order.
    /// </summary>
    public System.Collections.Generic.List<GPVector3> spawnedPlayer;
}

[System.Serializable]
public class GPPlaceBomb : BaseTransport
{
    public double timestamp;
    public GPVector3 pos;
}

[System.Serializable]
public class GPSkins : BaseTransport
{
    public string dudeHeadSkin;
    public string dudeBodySkin;
    public string bombSkin;
}

[System.Serializable]
public class GPName : BaseTransport
{
    public string name;
}

/// <summary>
/// A ping goes to everyone with to = null; the answer goes back to its sender (to) with the sent time
/// and the answering copy's reference time.
/// </summary>
[System.Serializable]
public class GPPing : BaseTransport
{
    public double sent;
    public double time;
    public string to;
}

[System.Serializable]
public class ATransport : BaseTransport
{
}
