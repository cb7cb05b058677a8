/*
 * Wraps Unity's social API for Android, with Google Play Games behind it. The constructor uses JNI
 * once to check whether Google Play services can be used, and every later call depends on that
 * stored result. Each report or display method calls Authenticate first and does its work only
 * inside the result callback, so that work runs asynchronously after any sign-in finishes. If
 * sign-in fails, report callbacks receive false and the UI methods do nothing.
 */
using GooglePlayGames;
using UnityEngine;

namespace Social.Impl
{
    public class AndroidSocialImpl : SocialImpl
    {
        /// <summary>
        /// Set once in the constructor. When false, Authenticate reports failure without trying to
        /// sign in.
        /// </summary>
        private bool mIsGooglePlayEnable;
        public AndroidSocialImpl()
        {
            mIsGooglePlayEnable = IsPlayServicesAvailable();
        }

        public override bool Authenticated { get { return UnityEngine.Social.localUser.authenticated; } }

        public override void Authenticate(System.Action<bool> callback)
        {
            // Without Play services the platform is never activated, so callers get false right
            // away.
            if(!mIsGooglePlayEnable)
            {
                ApplyCallback(callback, false);
                return;
            }

            if(Authenticated)
            {
                ApplyCallback(callback, true);
            }
            else
            {
                // Activate makes Play Games Unity's active social platform, so the
                // UnityEngine.Social calls that follow go to it.
                PlayGamesPlatform.Activate();
                UnityEngine.Social.localUser.Authenticate(callback);
            }
        }

        public override void ReportProgress(string achievementId, double progress, System.Action<bool> callback)
        {
            Authenticate((authenticated) => {
                if(!authenticated)
                {
                    ApplyCallback(callback, false);
                    return;
                }

                UnityEngine.Social.ReportProgress(achievementId, progress, callback);
            });
        }

        public override void ShowAchievements()
        {
            Authenticate((authenticated) => {
                if(!authenticated) return;
                UnityEngine.Social.ShowAchievementsUI();
            });
        }

        public override void ReportScore(string leaderboardId, long score, System.Action<bool> callback)
        {
            Authenticate((authenticated) => {
                if(!authenticated)
                {
                    ApplyCallback(callback, false);
                    return;
                }

                // Unity's ReportScore takes the score before the leaderboard id, the reverse of
                // this method's parameter order.
                UnityEngine.Social.ReportScore(score, leaderboardId, callback);
            });
        }

        public override void ShowLeaderboard()
        {
            Authenticate((authenticated) => {
                if(!authenticated) return;
                UnityEngine.Social.ShowLeaderboardUI();
            });
        }

        public override void ShowLeaderboard(string leaderboardId)
        {
            Authenticate((authenticated) => {
                if(!authenticated) return;
                // Opens a single leaderboard through the Play Games instance instead of the
                // generic Unity leaderboard UI.
                PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
            });
        }

        private bool IsPlayServicesAvailable() {
            AndroidJavaClass api = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
            AndroidJavaObject instance = api.CallStatic<AndroidJavaObject>("getInstance");

            AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
            int result = instance.Call<int>("isGooglePlayServicesAvailable", activity);

            // Only a zero status counts as available. Any other code from GoogleApiAvailability
            // disables sign-in for the whole life of this object.
            return result == 0;
        }

        private void ApplyCallback(System.Action<bool> callback, bool param)
        {
            // A null callback is allowed and is skipped.
            if(callback != null) callback(param);
        }
    }
}
