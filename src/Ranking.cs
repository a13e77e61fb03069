/*
 * Shows the next friend the player has to beat, treating the last entry of friendList as the
 * current target. NetworkConnection fills the list through AddFriendOnRanking or switches the
 * display to the master bar. UpdateFriendList then removes each friend whose score the stored
 * local score now exceeds, messages that friend, refreshes the labels and pulses both texts with a
 * scale tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class Ranking : SingletonMonoBehaviour<Ranking>
{
    private const string ENCRYPTED_SCORE = "ENCRYPTED_SCORE";
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text score;
    bool masterBar;
    private List<Friend> friendList = new List<Friend>();

    void Start()
    {
        if (!FB.IsLoggedIn)
        {
            name.gameObject.SetActive(true);
            name.text = LanguageManager.LoadText("GameScreen", "ConnectOnFacebook");
        }
    }

    public void AddFriendOnRanking(Friend friend)
    {
        // Entries are appended in arrival order, so the newest one becomes the target shown on the
        // labels.
        friendList.Add(friend);
        UpdateLabels();
    }

    public void MasterBar()
    {
        masterBar = true;
        name.gameObject.SetActive(true);
        score.gameObject.SetActive(false);
        name.text = LanguageManager.LoadText("GameScreen", "MasterBar");
    }

    public void UpdateFriendList()
    {
        string fbId;

        // The stored score is decrypted again on every check, and only a strictly greater score
        // removes a friend. For example, list scores 500, 400, 300 with a local 450 remove 300,
        // then 400, and leave 500 on screen.
        while (friendList.Count > 0 && int.Parse(EncryptionClient.DecryptString(PlayerPrefs.GetString(ENCRYPTED_SCORE))) > friendList[friendList.Count - 1].Score)
        {
            // Quote characters are stripped from the id. An id that is then empty gets no message
            // but is still removed.
            fbId = friendList[friendList.Count - 1].FbId.Replace("\"", string.Empty);

            if (fbId != string.Empty)
            {
                SendMessageToFriend(fbId);
            }

            friendList.Remove(friendList[friendList.Count - 1]);
            UpdateLabels();

            var nameScale = name.transform.localScale;
            // Each removal scales the text up to 1.5 times over 0.15 seconds, then back to the
            // captured scale over another 0.15 seconds.
            name.transform.DOScale(nameScale * 1.5f, 0.15f).SetEase(Ease.Linear).OnComplete(() =>
            {
                name.transform.DOScale(nameScale, 0.15f).SetEase(Ease.Linear);
            });

            var scoreScale = score.transform.localScale;
            score.transform.DOScale(scoreScale * 1.5f, 0.15f).SetEase(Ease.Linear).OnComplete(() =>
            {
                score.transform.DOScale(scoreScale, 0.15f).SetEase(Ease.Linear);
            });
        }
    }

    private void UpdateLabels()
    {
        if (friendList.Count > 0)
        {
            name.gameObject.SetActive(true);
            score.gameObject.SetActive(true);

            name.text = friendList[friendList.Count - 1].Name;
            score.text = friendList[friendList.Count - 1].Score.ToString();
        }
        else
        {
            // An empty list falls back to the master bar text with the score hidden, as MasterBar
            // does.
            name.gameObject.SetActive(true);
            score.gameObject.SetActive(false);

            name.text = LanguageManager.LoadText("GameScreen", "MasterBar");
        }
    }

    private void SendMessageToFriend(string friendFbId)
    {
        Debug.Log("Sending message to friend " + friendFbId);
        NetworkConnection.Instance.SendMessageToFriend(friendFbId);
    }
}
