/*
 * Wraps Unity's social API for iOS, where Game Center is the default platform behind
 * UnityEngine.Social. Each report or display method calls Authenticate first and does its work
 * only in the result callback. On failure, report callbacks receive false and the UI methods
 * return without showing anything. Unlike the Android version, there is no availability check
 * before sign-in.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace Social.Impl
{
    public class IOSSocialImpl : SocialImpl
    {
        public override void Authenticate(System.Action<bool> callback)
        {
            // A user who is already signed in is reported at once, with no new sign-in request.
            if(Authenticated)
            {
                ApplyCallback(callback, true);
            }
            else
            {
                UnityEngine.Social.localUser.Authenticate(callback);
            }
        }

        public override bool Authenticated { get { return UnityEngine.Social.localUser.authenticated; } }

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

                // Unity's ReportScore takes the score first, the reverse of this method's
                // parameter order.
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
                // Shows the given Game Center leaderboard with the all-time scope.
                GameCenterPlatform.ShowLeaderboardUI(leaderboardId, TimeScope.AllTime);
            });
        }

        private void ApplyCallback(System.Action<bool> callback, bool param)
        {
            // A null callback is skipped.
            if(callback != null) callback(param);
        }
    }
}
