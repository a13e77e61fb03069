/*
 * Wraps each request in a WebRequest that carries the FB.AccessToken value, then runs its Send
 * coroutine on this component. One overload reports to a target object by name; the other reports
 * through a delegate.
 */
using UnityEngine;
using System;

public class Communicator : SingletonMonoBehaviour<Communicator>
{
	private static Communicator instance;

	// Use this for initialization
	void Start () {
	}

	public void SendRequest(string _function, string _callback, GameObject _target, WWWForm wwwForm){

		WebRequest request = new WebRequest( _function, _callback, _target, wwwForm, FB.AccessToken);
		StartCoroutine (request.Send ());
	}

	public void SendRequest(string _function, Action<string> callback, WWWForm wwwForm){

		WebRequest request = new WebRequest (_function, string.Empty, null, wwwForm, FB.AccessToken);
		StartCoroutine (request.Send(callback));
	}
}
