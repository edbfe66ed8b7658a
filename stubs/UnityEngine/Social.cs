// Stand-in for the Unity engine's Social API as the Google Play Games plugin backs it: the local
// user signs in with the Google id named by the environment variable GAME_GOOGLE_ID at that moment
// (default "google-player"); the value "fail" makes the sign-in fail.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    internal class LocalUser : ILocalUser
    {
        public string id { get; private set; } = string.Empty;
        public string userName { get; private set; } = string.Empty;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            string google = Environment.GetEnvironmentVariable("GAME_GOOGLE_ID");
            if (string.IsNullOrEmpty(google)) google = "google-player";
            if (google == "fail") SignOut();
            else { id = userName = google; authenticated = true; }
            callback?.Invoke(authenticated);
        }

        internal void SignOut()
        {
            id = userName = string.Empty;
            authenticated = false;
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static readonly LocalUser user = new LocalUser();
        public static ILocalUser localUser => user;
    }
}
