/*
 * Exposes one lazily created shared instance that forwards every social call to the platform
 * implementation chosen in its private constructor.
 */
using Social.Impl;

namespace Social
{
    public class SocialManager
    {
        private static SocialManager mInstance;
        /// <summary>
        /// Creates the manager on first access. The Android implementation's constructor runs its
        /// Play services check at that moment.
        /// </summary>
        public static SocialManager Insance{ 
            get 
            {  
                if(mInstance == null) 
                { 
                    mInstance = new SocialManager(); 
                } 

                return mInstance; 
            } 
        }

        private SocialImpl mImpl;

        private SocialManager()
        {
            // The Android implementation is used whatever platform the game is running on.
            mImpl = new AndroidSocialImpl(); 
        }

        public void Authenticate(System.Action<bool> callback)
        {
            mImpl.Authenticate(callback);
        }

        public bool Authenticated { get { return mImpl.Authenticated; } }

        public void ReportProgress(string achievementId, double progress, System.Action<bool> callback)
        {
            mImpl.ReportProgress(achievementId, progress, callback);
        }

        public void ShowAchievements()
        {
            mImpl.ShowAchievements();
        }

        /// <summary>
        /// The callback can be omitted, in which case it defaults to null.
        /// </summary>
        public void ReportScore(string leaderboardId, long score, System.Action<bool> callback = null)
        {
            mImpl.ReportScore(leaderboardId, score, callback);
        }

        public void ShowLeaderboard()
        {
            mImpl.ShowLeaderboard();
        }

        public void ShowLeaderboard(string leaderboardId)
        {
            mImpl.ShowLeaderboard(leaderboardId);
        }
    }

}
