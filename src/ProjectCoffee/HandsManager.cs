/*
 * Animates a hand sprite that either collects the served coffee or slams the table. Each outcome
 * is a chain of DOTween completion callbacks. ShowTakeHand slides the hand in. HideHand then
 * parents the cup to the hand, awards coins and coffee, and slides out to DisableHand, which
 * cleans up and asks GameManager for the next object. ShowHitTable moves the hand over the target
 * and swings the arm down and back. HideDownArm and GameOver then end the round. GameManager's
 * perfect-hit flag is read in both ShowTakeHand and HideHand, so it must still hold when the hand
 * arrives.
 */
using UnityEngine;
using System.Collections.Generic; //Needed for Lists
using DG.Tweening;

namespace ProjectCoffee
{
	public class HandsManager : SingletonMonoBehaviour <HandsManager>
	{
		[SerializeField]
		private GameObject _hand;
		[SerializeField]
		private GameObject _pivotArm;
		[SerializeField]
		private SpriteRenderer _spriteHand;
		[SerializeField]
		private GameObject _particlePerfectTarget;
		[SerializeField]
		private List<Hand> _listHand = new List<Hand>();
		/// <summary>
		/// Remembers the hand picked in ShowTakeHand so HideHand can pass it to the achievement
		/// check after the tween finishes.
		/// </summary>
		private string _handID;
		/// <summary>
		/// Holds the cup's scale from before the perfect-hit pop, so ScaleDown can restore it.
		/// </summary>
		private Vector3 scaleOriginal;

		public void ShowTakeHand (GameObject coffee)
		{
			_hand.SetActive (true);

			// The integer Random.Range excludes its upper bound, so with three hands the index is
			// 0, 1 or 2.
			int handIndex = Random.Range (0, _listHand.Count);
			_spriteHand.sprite = _listHand[handIndex].HandOpened;
			_handID = _listHand [handIndex].HandID;

			Vector3 initialPositionHand = coffee.transform.position;
			// The hand starts 5 units left of the cup and 0.35 below it. It then moves right to
			// pickPosition, which keeps the cup's x and the same lowered y.
			initialPositionHand.x -= 5f;
			initialPositionHand.y -= 0.35f;
			_hand.transform.position = initialPositionHand;

			Vector3 pickPosition = coffee.transform.position;
			pickPosition.y -= 0.35f;
			scaleOriginal = coffee.transform.localScale;
			if(GameManager.Instance.TargetHitPerfect){
				// On a perfect hit the cup doubles in scale over 0.15s, and ScaleDown then returns
				// it to scaleOriginal. The particle copy is destroyed after 2s.
				coffee.transform.DOScale(scaleOriginal * 2, 0.15f).OnComplete(()=>{
					ScaleDown(coffee);
				});
				GameObject particlePerfect = Instantiate(_particlePerfectTarget, coffee.transform.position, coffee.transform.rotation) as GameObject;
				AudioController.Play ("0022_gameplay - level up 1");
				Destroy(particlePerfect, 2f);
			}

			_hand.transform.DOMove(pickPosition, 0.6f).OnComplete(()=>{
				HideHand(coffee);
			});
		}

		private void HideHand(GameObject coffee){
			// Parenting the cup to the hand makes the cup ride along when the hand slides out to x
			// = -5.
			coffee.transform.SetParent (_hand.transform);
			GameManager.Instance.VerifyAchievement (_handID,coffee.GetComponent<Coffee>().DrinkID);
			AudioController.Play ("arm_place_on_arm_rest_in_car_002", 100, 0.5f, 0);

			if(GameManager.Instance.TargetHitPerfect) {
				GameManager.Instance.AddCoins (2);
				GameManager.Instance.AddCoffee (2);
			} else {
				GameManager.Instance.AddCoins (1);
				GameManager.Instance.AddCoffee (1);
			}

			_hand.transform.DOMoveX(-5f, 0.4f).OnComplete(()=>{
				DisableHand(coffee);
			}).SetDelay(0.5f);
		}

		/// <summary>
		/// Runs once the hand is off-screen. The carried cup is destroyed and hasCoffee cleared
		/// before CreateObject, so the next cup appears only after this one is gone.
		/// </summary>
		private void DisableHand(GameObject coffee) {
			GameManager.Instance.SetCoinsText ();
			AudioController.Play ("money_piggy_bank_coin_insert_003");
			GameManager.Instance.SetCoffeeRecord ();
			TargetCoffee.Instance.ChangePosition ();
			Destroy (coffee.gameObject);
			GameManager.Instance.hasCoffee = false;
			GameManager.Instance.CreateObject ();
			_hand.SetActive (false);
		}

		/// <summary>
		/// The closed hand moves to the cup's x at the target's height in 0.3s. The arm rotation is
		/// delayed 0.3s so it starts as that move ends, and DownArm lowers the arm after a further
		/// 0.5s.
		/// </summary>
		public void ShowHitTable(GameObject coffee){
			_hand.SetActive (true);

			int handIndex = Random.Range (0, _listHand.Count);
			_spriteHand.sprite = _listHand[handIndex].HandClosed;

			_hand.transform.DOMove (new Vector2(coffee.transform.position.x, TargetCoffee.Instance.transform.position.y), 0.3f );

			_pivotArm.transform.DORotate (new Vector3 (0, 0, 40), 0.1f).OnComplete(()=>{
				DownArm(coffee);
			}).SetDelay(0.3f);
		}

		private void DownArm(GameObject coffee){
			_pivotArm.transform.DORotate (new Vector3 (0, 0, 0), 0.1f).OnComplete(()=>{
				HideDownArm(coffee);
			}).SetDelay(0.5f);
		}

		/// <summary>
		/// Impact sound, camera shake and table effect fire when the arm returns to 0 degrees. The
		/// hand then leaves after 0.5s and GameOver opens the video offer.
		/// </summary>
		private void HideDownArm(GameObject coffee){
			AudioController.Play ("axe_chop_wood_006");
			GameManager.Instance.BarmanAngry ();
			CameraManager.Instance.ShakeCamera ();
			GameManager.Instance.EFXHitTable (_hand.transform);

			_hand.transform.DOMoveX (-5f,0.3f).OnComplete (()=>{
				GameOver(coffee);
			}).SetDelay(0.5f);
		}

		private void GameOver(GameObject coffee){
			_hand.SetActive (false);
			VideoOfferScreen.Instance.ShowScreen ();
			Destroy (coffee.gameObject);
			GameManager.Instance.hasCoffee = false;
		}

		private void ScaleDown(GameObject coffee){
			coffee.transform.DOScale (scaleOriginal, 0.15f);
		}
	}
}
