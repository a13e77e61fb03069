/*
 * Drives one bartender character set up in the inspector. It holds its sprites, three scare sound
 * names, a coin price and store SKUs. A quick tilt-and-return animation swings the pivot object. A
 * timed angry face plays a randomly chosen sound and shows the face sprite for one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace ProjectCoffee
{
	public class Barman : MonoBehaviour
	{
		[SerializeField]
		private string _name;

		[SerializeField]
		private string _IDBarman;

		[SerializeField]
		private GameObject _pivotBarman;

		[SerializeField]
		private SpriteRenderer _barmanBody;

		[SerializeField]
		private SpriteRenderer _barmanHand;

		[SerializeField]
		private SpriteRenderer _barmanFace;

		[SerializeField]
		private string _soundScary;

		[SerializeField]
		private string _soundScary2;

		[SerializeField]
		private string _soundScary3;

		[SerializeField]
		private Sprite _spriteBartender;

		[SerializeField]
		private int _coinsValue;

		[SerializeField]
		private List<BarmanImage> _listBarman = new List<BarmanImage>();

		[SerializeField]
		private float _rotation = -30f;

		[SerializeField]
		private float _timeRotation = 0.06f;

		[SerializeField]
		private string _sku = string.Empty;

		[SerializeField]
		private string _skuIOS = string.Empty;

		public Sprite SpriteBartender
		{
			get
			{
				return _spriteBartender;
			}
		}

		public int CoinsValue
		{
			get
			{
				return _coinsValue;
			}
		}

		public string Sku
		{
			get
			{
				return _sku;
			}
		}

		public string SkuIOS
		{
			get
			{
				return _skuIOS;
			}
		}

		public string IDBarman
		{
			get
			{
				return _IDBarman;
			}
		}

		public void LaunchAnimation()
		{
			// The tween turns the pivot to _rotation on Z over _timeRotation seconds, and its
			// OnComplete chains the return tween, so one call gives a full swing out and back.
			_pivotBarman.transform.DORotate(new Vector3(0f, 0f, _rotation), _timeRotation, RotateMode.Fast).OnComplete(() =>
			{
				BackAnimation();
			});
		}

		private void BackAnimation()
		{
			// The 0.3 s delay holds the tilt briefly before the 0.08 s snap back to upright.
			_pivotBarman.transform.DORotate(new Vector3(0f, 0f, 0f), 0.08f, RotateMode.Fast).SetDelay(0.3f);
		}

		public void CallAngryFace()
		{
			// The coroutine belongs to this component, so destroying the object mid-wait stops it
			// before the face is hidden again.
			StartCoroutine(AngryFace());
		}

		IEnumerator AngryFace()
		{
			// The int overload of Random.Range excludes 100, giving 0 to 99: values 0 to 2 (3%)
			// pick the second sound, 97 to 99 (3%) the third, and the remaining 94% the first.
			int soundID = Random.Range(0, 100);
			if (soundID < 3)
			{
				AudioController.Play(_soundScary2);
			}
			else if (soundID > 96)
			{
				AudioController.Play(_soundScary3);
			}
			else
			{
				AudioController.Play(_soundScary);
			}

			_barmanFace.gameObject.SetActive(true);
			yield return new WaitForSeconds(1f);
			_barmanFace.gameObject.SetActive(false);
		}

		public void DeleteBarman()
		{
			// Destroys the whole GameObject, not just this component.
			Destroy(gameObject);
		}
	}
}
