/*
 * A scene singleton that spawns bartender prefabs at a spawn transform. It also stores a numeric
 * bartender ID that other code can read and set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectCoffee
{
	public class BarmanManager : SingletonMonoBehaviour<BarmanManager> 
	{
		[SerializeField]
		private int _IDBarman;

		[SerializeField]
		private Transform _initialPosition;
        
		[SerializeField]
		List<GameObject> _listBarman = new List<GameObject>();

		public int IDBarman
		{ get 
			{ 
				return _IDBarman;
			} 
			set 
			{
				_IDBarman = value;
			}
		}
        
		public void SetBarman()
		{
			bool barmanCreated = false;
			// Creates one instance of every prefab in the list, each at the same spawn position
			// and rotation, so all of them appear stacked on one spot.
			foreach (GameObject barman	in _listBarman) 
			{
				barmanCreated = true;
				Instantiate(barman, _initialPosition.position, _initialPosition.rotation);
			}
			// Reached only when the loop ran zero times, that is, when the list has no entries.
			if (!barmanCreated)
			{
				Instantiate(_listBarman[0], _initialPosition.position, _initialPosition.rotation);
			}
		}
	}
}
