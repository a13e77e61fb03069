/*
 * Detects which store item slides into this trigger, moves the item grid by the item's horizontal
 * offset from the trigger, then marks that item as the selected bartender on StoreScreen and
 * enlarges it. Leaving the trigger restores the item's scale, and each enable of the object sends
 * a store-enter analytics event.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;
using DG.Tweening;

namespace ProjectCoffee
{
	public class StoreCollider : MonoBehaviour
	{

		// **********************************************************************
		// Private fields
		// **********************************************************************
		[SerializeField] private StoreScreen storeScreen;
		[SerializeField] private GameObject grid;
		private GameObject barman;
		private float movDiff;

		void OnEnable()
		{
			UnityAnalytics.CustomEvent("[store screen] Store Enter", new Dictionary<string, object>{});
		}

		// **********************************************************************
		// Monobehaviour Overrides and Interface methods
		// **********************************************************************
		void OnTriggerEnter(Collider other)
		{
			// movDiff is the item's x minus this trigger's x, and the direction it is applied in
			// depends on which side the grid is on. With the trigger at 0, an item at 2 and the
			// grid at -1, the grid moves to -3 over 0.5 s.
			movDiff = other.transform.position.x - transform.position.x;
			// barman keeps only the most recently entered object, which OnSelected reads once the
			// tween ends.
			barman = other.gameObject;

			if (grid.transform.position.x > transform.position.x)
			{
				grid.transform.DOMoveX(grid.transform.position.x + movDiff, 0.5f).OnComplete(() => { OnSelected(); });
			}
			else
			{
				grid.transform.DOMoveX(grid.transform.position.x - movDiff, 0.5f).OnComplete(() => { OnSelected(); });
			}
		}

		private void OnSelected()
		{
			// Requires a StoreItem on the entered object. The object is scaled to 1.25 on X and Y,
			// and OnTriggerExit sets it back to 1.
			storeScreen.SetselectedBartender(barman.GetComponent<StoreItem>());
			barman.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
		}

		void OnTriggerExit(Collider other)
		{
			other.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
