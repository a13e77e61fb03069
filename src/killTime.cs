using UnityEngine;

public class killTime : MonoBehaviour {
	[SerializeField]
	private float time;
	// Use this for initialization
	void Start () {
		// Destroys this object time seconds after Start; a time of 0 destroys it at the end of the
		// frame.
		Destroy (gameObject, time);
	}
}
