/*
 * Makes a sprite drift back and forth without end. After a random 5 to 9 second wait it moves 0.1
 * right over 1s. After another wait it returns to its start position. Each tween's completion
 * starts the opposite coroutine. The movingRight and movingLeft flags stop a second coroutine for
 * the same direction while one is pending.
 */
using UnityEngine;
using DG.Tweening;


namespace ProjectCoffee
{
	public class MoveSprites : MonoBehaviour
	{
		private Vector3 _initialPosition;
		private bool movingRight;
		private bool movingLeft;

		private void Start()
		{
			_initialPosition = transform.position;
			StartMotion();
		}

		public void StartMotion()
		{
			CallRight();
			transform.position = _initialPosition;
		}

		private void CallRight()
		{
			StartCoroutine(MoveRight());
		}

		private System.Collections.IEnumerator MoveRight()
		{
			movingLeft = false;
			if (!movingRight)
			{
				movingRight = true;

				int moveTime = Random.Range (5, 10);

				yield return new WaitForSeconds (moveTime);

				transform.DOMoveX (transform.position.x + 0.1f, 1).OnComplete(CallLeft);
				yield return null;
			}
		}

		private void CallLeft()
		{
			StartCoroutine(MoveInitialPosition());
		}

		private System.Collections.IEnumerator MoveInitialPosition()
		{
			movingRight = false;
			if (!movingLeft)
			{
				movingLeft = true;

				int moveTime = Random.Range (5, 10);

				yield return new WaitForSeconds (moveTime);

				transform.DOMove (_initialPosition, 1).OnComplete (CallRight);
				yield return null;
			}
		}
	}
}
