/// <summary>
/// Read-only record of one ranking friend: display name, score and Facebook id, all set once in the
/// constructor and exposed through getters.
/// </summary>
public class Friend
{
    private string name;
    private int score;
    private string fbid;

    public Friend(string name, int score, string fbid)
    {
        this.name = name;
        this.score = score;
        this.fbid = fbid;
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public int Score
    {
        get
        {
            return score;
        }
    }

    public string FbId
    {
        get
        {
            return fbid;
        }
    }
}
