using UnityEngine;
using System;
using System.Text;
using System.Collections;

public class WebRequest
{
    /// <summary>
    /// The base URL is read from the GAME_BACKEND_URL environment variable on each access, with a
    /// fixed fallback when it is unset.
    /// </summary>
    private static string baseURL { get { return Environment.GetEnvironmentVariable("GAME_BACKEND_URL") ?? "https://game-backend.example/index.php/"; } }

    private GameObject target;
    private string function;
    private string imgUrl;
    private string callback = string.Empty;
    private Hashtable headers = new Hashtable();
    private byte[] rawData;

    #region ConstructorHelpers

    public WebRequest(string _function, string _callback, GameObject _target, WWWForm _form, string fbToken)
    {
        target = _target;
        function = _function;
        callback = _callback;
        rawData = _form.data;
        headers = _form.headers;
        // The token is added to the header table taken from the form, so it is sent with every
        // call to Send.
        headers["Token"] = fbToken;
    }

    #endregion

    public IEnumerator Send()
    {
        var url = baseURL;
        WWW request = new WWW(url + function, rawData, headers);
        yield return request;

        string data = Encoding.GetEncoding("iso-8859-1").GetString(request.bytes);

        // SendMessage calls the method named by callback on the target object, passing the
        // unescaped text.
        target.SendMessage(callback, WWW.UnEscapeURL(data));
    }

    public IEnumerator Send(Action<string> actionCallback)
    {
        var url = baseURL;
        WWW request = new WWW(url + function, rawData, headers);
        yield return request;

        if (!String.IsNullOrEmpty(request.error))
        {
        }
        else
        {
            string data = Encoding.GetEncoding("iso-8859-1").GetString(request.bytes);

            actionCallback(WWW.UnEscapeURL(data));
        }
    }

    public IEnumerator DownloadImage()
    {
        WWW request = new WWW(imgUrl);
        yield return request;
        // The texture goes by SendMessage to the method named by callback on the target object.
        target.SendMessage(callback, request.texture);
    }

    public IEnumerator DownloadImage(Action<Texture2D> actionCallback)
    {
        WWW request = new WWW(imgUrl);

        yield return request;

        actionCallback(request.texture);
    }
}
