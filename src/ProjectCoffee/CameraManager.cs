/*
 * Keeps a toggleable rumble setting, reports its starting value to analytics once on Start, and
 * shakes the camera for about a quarter second, vibrating the device first when rumble is on.
 */
using UnityEngine;
using UnityEngine.Cloud;
using UnityEngine.Cloud.Analytics;
using System.Collections;
using System.Collections.Generic;

namespace ProjectCoffee
{
	public class CameraManager : SingletonMonoBehaviour<CameraManager> {
		[SerializeField] private bool _enableRumble  = true;
		public bool RumbleEnabled {
			get {return _enableRumble;}
		}

		private void Start () {
			if (_enableRumble) {
				UnityAnalytics.CustomEvent("[initial screen] Rumble On", new Dictionary<string, object> ());
			}
			else {
				UnityAnalytics.CustomEvent("[initial screen] Rumble Off", new Dictionary<string, object> ());
			}
		}

		public void ToggleRumble(){
			_enableRumble = !_enableRumble;
		}

		public void ShakeCamera(){
			StartCoroutine (Shake ());
		}

		IEnumerator Shake(){
			float totalTime = 0;

			if (_enableRumble) {
				Handheld.Vibrate ();
			}

			while (totalTime < 0.25f) {

				float posX = Random.Range (-0.2f, 0.2f);
				float posY = Random.Range (-0.4f, 0.4f);

				// Each frame sets an absolute offset around the origin instead of adding to the
				// current position, so the jitter never drifts; z stays at -10.
				transform.position = new Vector3 (posX, posY, -10);
				totalTime += Time.deltaTime;

				yield return 0;
			}

			// The camera returns to the origin, not to a saved position, so any other resting
			// position is lost after a shake.
			transform.position = new Vector3 (0, 0, -10);
		}
	}
}
