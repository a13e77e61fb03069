namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Collection of a leaderboard.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Public scores.  This collection represents
        /// a global leaderboard.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Social scores.  This collection represents
        /// a friend-only leaderboard.
        /// </summary>
        Social = 2,
    }
}
