/*
 * Slides a loading panel to the center, sets the barman sku in GameManager, waits 1s, and slides
 * the panel up to y = 2000. Only then does it run the action given to ShowScreen, skipping a null
 * action. Each ShowScreen call replaces the stored action.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace ProjectCoffee
{
	public class LoadingScreen : SingletonMonoBehaviour<LoadingScreen> {
		[SerializeField]
		private GameObject _screen;
		[SerializeField]
		private Transform _centerPosition;
		private UnityAction _action;

		public void ShowScreen(UnityAction action){
			_action = action;
			_screen.SetActive (true);
			_screen.transform.DOMove (_centerPosition.position, 0.3f).OnComplete(HideScreen);
		}
			
		private void HideScreen(){
			Debug.LogWarning ("Hide Screen");
			GameManager.Instance.SetBarmanSKU();
			_screen.transform.DOMoveY (2000f, 0.5f).OnComplete(RunAction).SetDelay(1);
		}

		private void RunAction(){
			AudioController.Play ("app_game_interactive_alert_tone_024");
		
			if (_action != null) {
				_action ();
			}
			_screen.SetActive (false);
		}
	}
}
