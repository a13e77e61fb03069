/*
 * Lazily created singleton that sends the game's backend requests through Communicator: login,
 * score upload, friend ranking, friend messages and price checks. A successful login fetches the
 * Facebook friend list, joins the ids into one comma-separated string and requests their ranking.
 * The ranking reply is compared with the locally stored encrypted score, which either shows the
 * master bar or feeds friends still at or above that score into Ranking. All requests except
 * CheckPrice carry game id 1, and each of the class's own callbacks treats result code 0 as
 * success.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;
using ProjectCoffee;

public class NetworkConnection
{
    /// <summary>
    /// This is the PlayerPrefs key for the encrypted local score, and Ranking reads the same key.
    /// </summary>
    private const string ENCRYPTED_SCORE = "ENCRYPTED_SCORE";
    private const int gameID = 1;
    private static NetworkConnection instance;
    private string friendsNames;
    private string playerName;
    private Dictionary<string, string> friendsData = new Dictionary<string, string>();

    private NetworkConnection() { }

    public static NetworkConnection Instance
    {
        get
        {
            if (instance == null)
            {
                // The instance is created on first access and then kept in the static field.
                instance = new NetworkConnection();
            }
            return instance;
        }
    }

    public void Login(string name, string email, string language, string gender)
    {
        // The name is stored so that LoginCallback can save it once the server confirms the login.
        playerName = name;

        WWWForm form = new WWWForm();
        form.AddField("game_id", gameID);
        form.AddField("fbid", FB.UserId);
        form.AddField("name", name);
        form.AddField("email", email);
        form.AddField("language", language);
        form.AddField("gender", gender);

        Communicator.Instance.SendRequest("users/login", LoginCallback, form);
    }

    private void LoginCallback(string data)
    {
        JSONNode Json = JSON.Parse(data);

        if (Json["result"]["code"].AsInt == 0)
        {
            Debug.Log("Success on login! " + Json.ToString());

            // The friend ranking is requested only after a confirmed login.
            UpdateFriendList();

            Database.Instance.SetPlayerName(playerName);

            Pushwoosh.Instance.SetStringTag("UID2", FB.UserId);
            // Tags the Pushwoosh registration with the Facebook user id and the Pushwoosh app
            // code.
            Pushwoosh.Instance.SetStringTag("PhotonAppId", Pushwoosh.Instance.AppCode);
        }
        else
        {
            Debug.LogError("Error on login: " + Json.ToString());
        }
    }

    public void UpdateFriendList()
    {
        FB.API("/me/friends?fields=id,name", Facebook.HttpMethod.GET, APICallback, friendsData);
    }

    void APICallback(FBResult result)
    {
        // An empty response is ignored, which keeps the previous id string and skips the ranking
        // request.
        if (!string.IsNullOrEmpty(result.Text))
        {
            var node = JSON.Parse(result.Text);

            friendsNames = string.Empty;
            for (int i = 0; i < node["data"].Count; i++)
            {
                // Every id gets a trailing comma, so friends 11 and 22 give "11,22,". With no
                // friends the string is empty, but the ranking request is still sent.
                friendsNames = friendsNames + (string)node["data"][i]["id"] + ",";
            }

            GetFriendsRanking(friendsNames);
        }
    }

    public void SetScore(string score)
    {
        WWWForm form = new WWWForm();
        form.AddField("game_id", gameID);
        form.AddField("fbid", FB.UserId);
        // The incoming score is in EncryptionClient's format, so it is decrypted and then
        // encrypted again with Encryption for the server.
        form.AddField("points", Encryption.EncryptString(EncryptionClient.DecryptString(score)));

        Communicator.Instance.SendRequest("users/setpoints", SetScoreCallback, form);
    }

    void SetScoreCallback(string data)
    {
        JSONNode Json = JSON.Parse(data);

        if (Json["result"]["code"].AsInt == 0)
        {
            Debug.Log("Success on send score! " + Json.ToString());
        }
        else
        {
            Debug.LogError("Error on send score: " + Json.ToString());
        }
    }

    public void GetFriendsRanking(string friendsIDs)
    {
        WWWForm form = new WWWForm();
        form.AddField("game_id", gameID);
        form.AddField("friends_fbids", friendsIDs);

        Communicator.Instance.SendRequest("users/friendsranking", GetFriendsRankingCallback, form);
    }

    void GetFriendsRankingCallback(string data)
    {
        JSONNode Json = JSON.Parse(data);

        if (Json["result"]["code"].AsInt == 0)
        {
            Debug.Log("MASTER BAR: Success on get friends!" + Json.ToString());

            // Only entry 0 is compared with the local score. With no entries, or a local score
            // above that entry, the master bar is shown; for example, 600 against 500 shows it.
            // int.Parse throws if a points value or the decrypted score is not an integer.
            if (Json["result"]["data"].Count == 0 || int.Parse((string)Json["result"]["data"][0]["points"]) < int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_SCORE))))
            {
                Ranking.Instance.MasterBar();
            }
            else
            {
                for (int i = 0; i < Json["result"]["data"].Count; i++)
                {
                    // Ties are kept because the check is >=. For example, with a local score of
                    // 300, entries of 500, 300 and 200 add the first two to Ranking in that order,
                    // so the last one added becomes Ranking's current target.
                    if (int.Parse((string)Json["result"]["data"][i]["points"]) >= int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_SCORE))))
                    {
                        Friend friend = new Friend((string)Json["result"]["data"][i]["name"], int.Parse((string)Json["result"]["data"][i]["points"]), (string)Json["result"]["data"][i]["fbid"]);
                        Ranking.Instance.AddFriendOnRanking(friend);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("MASTER BAR: Error on get friends: " + Json.ToString());
        }
    }

    public void SendMessageToFriend(string friendFbId)
    {
        WWWForm form = new WWWForm();
        form.AddField("game_id", gameID);
        form.AddField("friend_fbid", friendFbId);
        // The sender's name comes from Database, which LoginCallback filled after login.
        form.AddField("user_name", ProjectCoffee.Database.Instance.GetPlayerName());

        Communicator.Instance.SendRequest("users/createmessage", SendMessageToFriendCallback, form);
    }

    private void SendMessageToFriendCallback(string data)
    {
        JSONNode Json = JSON.Parse(data);

        if (Json["result"]["code"].AsInt == 0)
        {
            Debug.Log("MASTER BAR: " + Json.ToString());
        }
        else
        {
            Debug.LogError("MASTER BAR: Error sending message: " + Json.ToString());
        }
    }

    public void CheckPrice(string price, Action<string> callback)
    {
        Debug.Log("Checking price: " + price);

        WWWForm form = new WWWForm();

        // Unlike the other requests, this one sends no game_id, and the raw response goes straight
        // to the caller's callback.
        form.AddField("label_price", price);

        Communicator.Instance.SendRequest("users/checkprice", callback, form);
    }
}
