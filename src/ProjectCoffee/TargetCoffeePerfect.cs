/*
 * Sets GameManager.TargetHitPerfect while a collider tagged coffee is inside this trigger.
 * HandsManager reads that flag to double the reward and play the perfect effect.
 */
using UnityEngine;

namespace ProjectCoffee
{
	public class TargetCoffeePerfect : SingletonMonoBehaviour<TargetCoffeePerfect> {

		void OnTriggerEnter2D(Collider2D other) {
			if (other.tag == "coffee") {
				GameManager.Instance.TargetHitPerfect = true;
				Debug.LogWarning ("TESTE Enter perfect area");
			}
		}

		void OnTriggerExit2D(Collider2D other) {
			if (other.tag == "coffee") {
				Debug.LogWarning ("TESTE Exit perfect area");
				GameManager.Instance.TargetHitPerfect = false;
			}
		}
	}
}
