namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// The event should not be displayed to the player.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// The event may be displayed to the player.
        /// </summary>
        Revealed = 2
    }
}
