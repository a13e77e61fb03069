namespace GooglePlayGames
{
    /// <summary>
    /// Client that interfaces with the Android Token API.  This class is a thin
    /// wrapper around the com.google.android.gms.auth.api.signin.GoogleSignIn
    /// class.
    ///
    /// Since this class runs outside the gms api class, it is not required to
    /// be created with any associated API client instance.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>
        /// Gets the email associated with an authenticated account.
        /// </summary>
        /// <remarks>This Java method can make long-running calls to fetch the
        /// email, particularly since this involves accessing a real account on
        /// the device.  These calls are not supposed to happen on the main
        /// thread, as they can block.</remarks>
        /// <returns>The email or null if no email was requested.</returns>
        string GetEmail();

        /// <summary>
        /// Gets an access token for the authenticated account.  An OAuth 2.0
        /// access token is a String that uniquely identifies an authorization,
        /// which authorization describes which APIs your application is allowed
        /// to call on behalf of a user.
        ///
        /// This method is used so that Unity can have access credentials which
        /// are necessary for accessing the web API.  This can be used by game
        /// developers for verifying someone's identity (along with an associated
        /// Server Side web component).
        /// </summary>
        /// <remarks>
        /// This Java method can make long-running calls to fetch the
        /// access token, particularly since this involves accessing a real
        /// account on the device.  These calls are not supposed to happen on
        /// the main thread, as they can block.
        /// See https://developers.google.com/android/guides/google-signin#requestscopes
        /// </remarks>
        /// <returns>The access token.</returns>
        string GetAccessToken();

        /// <summary>
        /// Takes the server client ID that the code is requested for. Like the getters above,
        /// expect this to block, and keep it off the main thread.
        /// </summary>
        string GetAuthorizationCode(string serverClientId);

        /// <summary>
        /// Returns an ID token requested for serverClientId. The same threading rule as the other
        /// getters applies.
        /// </summary>
        string GetIdToken(string serverClientId);
    }
}
