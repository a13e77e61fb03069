/*
 * Sets GameManager.TargetHit while a collider tagged coffee is inside this trigger. On Start and
 * on each ChangePosition, it moves to a random height between -1 and 3, keeping x.
 */
using UnityEngine;
using DG.Tweening;

namespace ProjectCoffee
{
	public class TargetCoffee : SingletonMonoBehaviour<TargetCoffee> {
		// Use this for initialization
		void Start () {
			ChangePosition ();
		}

		void OnTriggerEnter2D(Collider2D other) {
			if (other.tag == "coffee") {
				GameManager.Instance.TargetHit = true;
			}
		}

		void OnTriggerExit2D(Collider2D other) {
			if (other.tag == "coffee") {
				GameManager.Instance.TargetHit = false;
			}
		}

		public void ChangePosition(){
			Vector3 position = transform.position;
			position.y = 0 + Random.Range (-1f, 3f);
			transform.position = position;
		}
	}
}
