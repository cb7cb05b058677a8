/*
 * Defines the platform-neutral social interface with do-nothing defaults. The base reports that no
 * one is signed in and never invokes callbacks, so subclasses must override every member they
 * support.
 */
namespace Social.Impl
{
    public class SocialImpl
    {
        public virtual void Authenticate(System.Action<bool> callback) {}

        public virtual bool Authenticated{ get { return false; } }

        public virtual void ReportProgress(string achievementId, double progress, System.Action<bool> callback) {}

        public virtual void ShowAchievements() {}

        public virtual void ReportScore(string leaderboardId, long score, System.Action<bool> callback) {}

        public virtual void ShowLeaderboard() {}

        public virtual void ShowLeaderboard(string leaderboardId) {}
    }
}
