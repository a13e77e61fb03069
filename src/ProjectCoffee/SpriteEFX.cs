/*
 * Plays one-shot sprite effects that end by destroying their own game object. ShowUp scales the
 * object, lifts the sprite by _movement, then fades it out. ShowScale scales while fading out.
 * ShowFadeIn fades the Image to opaque and then out. Every path finishes in KillObject, so an
 * effect instance runs only once. The fades require an Image on _sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ProjectCoffee
{
	public class SpriteEFX : MonoBehaviour {
		[SerializeField]
		private GameObject _sprite;
		[SerializeField]
		private float _movement = 1f;
		[SerializeField]
		private float _movementTime = 1;
		[SerializeField]
		private float _timeFadeOut = 1f;
		[SerializeField]
		private float _timeFadeIn = 1f;
        [SerializeField]
        private float _scale = 5f;
        [SerializeField]
        private float _timeScale = 1f;

		void Start () {
		
		}

		public void ShowUp(){
			gameObject.SetActive(true);
            transform.DOScale(_scale, _timeScale);
			_sprite.transform.DOMoveY (transform.position.y + _movement, _movementTime).OnComplete (FadeOut);
		}    
        
        public void ShowScale()
        {
            transform.DOScale(_scale, _timeScale);
            _sprite.GetComponent<Image>().DOFade(0f, _timeFadeOut).OnComplete(KillObject);
        }

		public void ShowFadeIn(){
			_sprite.GetComponent<Image>().DOFade(1f, _timeFadeIn).OnComplete(FadeOut);
		}

		private void FadeOut(){
			_sprite.GetComponent<Image>().DOFade(0f, _timeFadeOut).OnComplete(KillObject);
		}

		private void KillObject() {
			Destroy (gameObject);
		}
	}
}
