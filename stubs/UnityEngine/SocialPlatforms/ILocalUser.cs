// Stand-in for the Unity engine's signed-in user interface (UnityEngine.SocialPlatforms).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }
}
