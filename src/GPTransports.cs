using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Xml.Serialization;

/// <summary>
/// Base type for serializable network payloads.
/// </summary>
[System.Serializable]
public abstract class BaseTransport
{
    protected BaseTransport() {}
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
