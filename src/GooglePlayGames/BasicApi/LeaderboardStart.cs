namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Start type for showing display.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Top of the scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Centered around the current players.
        /// </summary>
        PlayerCentered = 2,
    }
}
