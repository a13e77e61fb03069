/*
 * Runs Facebook sign-in for the scene. In Awake it initializes the SDK when no user is signed in,
 * then either fetches the profile or opens the login prompt. A successful login swaps the login
 * and logout buttons and requests the user's profile fields, and the parsed name, email and gender
 * go with the system language to NetworkConnection.Login. The hasLoggedIn flag means the profile
 * request runs at most once per component, even though Awake, init and the login callback can all
 * reach OnLoggedIn.
 */
using UnityEngine;
using SimpleJSON;

public class FacebookHandler : MonoBehaviour
{
    #region Private Fields

    [SerializeField]
    private GameObject facebookLoginButton;
    [SerializeField]
    private GameObject facebookLogoutButton;

    private bool hasLoggedIn;

    #endregion

    #region Unity Methods

    void Awake()
    {
        if (!FB.IsLoggedIn)
        {
            FB.Init(OnInitComplete, OnHideUnity);
            // In the signed-in branch this flag is set by OnLoggedIn instead.
            hasLoggedIn = false;
        }
        else
        {
            OnLoggedIn();
        }
    }

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
        else
        {
            Debug.Log("not logged in. login now.");
            // With no existing session, init is followed straight away by a login prompt.
            LoginHandle();
        }
    }

    private void OnHideUnity(bool isGameShown)
    {

    }

    #endregion

    #region Public Methods
    public void LoginHandle()
    {
        if (!FB.IsLoggedIn)
        {
            // The result arrives in FBLoginCallback, which checks FB.IsLoggedIn rather than the
            // result object.
            FB.Login("email,publish_actions,user_friends", FBLoginCallback);
        }
    }

    public void LogoutHandle()
    {
        FB.Logout();
        // Reloads the Gameplay scene right after signing out.
        Application.LoadLevel("Gameplay");
    }
    #endregion

    #region Private Methods

    private void FBLoginCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            OnLoggedIn();

            facebookLoginButton.SetActive(false);
            facebookLogoutButton.SetActive(true);
        }
        else
        {
            facebookLoginButton.SetActive(true);
            facebookLogoutButton.SetActive(false);
        }
    }

    void OnLoggedIn()
    {
        // This guard blocks a second profile request when several paths report a login.
        if (!hasLoggedIn)
        {
            hasLoggedIn = true;
            FB.API("me?fields=id,name,picture,email,gender", Facebook.HttpMethod.GET, FBUserDataCallback, null);
        }
    }

    void FBUserDataCallback(FBResult result)
    {
        JSONNode Json = JSON.Parse(result.Text);

        string userId = Json["id"].Value;
        string name = Json["name"].Value;
        string imageUrl = Json["picture"]["data"]["url"].Value;
        string email = Json["email"].Value;
        string gender = Json["gender"].Value;
        // The language is the name of Unity's SystemLanguage value, for example "English".
        string language = Application.systemLanguage.ToString();

        NetworkConnection.Instance.Login(name, email, language, gender);
    }

    #endregion
}
