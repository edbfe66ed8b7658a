// Stand-in for Google Play Games sign-in (the plugin's platform object). The sign-in itself is
// Social.localUser's (stubs/UnityEngine/Social.cs); SignOut signs that local user out.
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration config) { } // the default configuration sets nothing

        public static PlayGamesPlatform Activate() => Instance;

        public void SignOut() { Social.user.SignOut(); }
    }
}
