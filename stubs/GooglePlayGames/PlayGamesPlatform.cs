// Stand-in for Google Play Games (a sign-in and achievements service, not rebuilt here): signing in
// succeeds at once with no account, and an achievement's progress is printed, not sent.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public bool authenticated { get; private set; }

        public ILocalUser localUser
        {
            get { return this; }
        }

        /// <summary>
        /// Makes a new, signed-out platform Social's.
        /// </summary>
        public static void Activate()
        {
            Social.Active = new PlayGamesPlatform();
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("play games: signed in");
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
            {
                Console.WriteLine("play games: achievement " + achievementID + " " + progress + "%");
            }
            callback(authenticated);
        }
    }
}
