/*
 * A serializable record, edited in the inspector, that pairs a name and a read-only ID with body,
 * hand and face sprites. The sprites can be swapped at runtime through their setters.
 */
using UnityEngine;
using System;

namespace ProjectCoffee
{
	[Serializable]
	public class BarmanImage
	{
		[SerializeField]
		private string _name;

		[SerializeField]
		private string _id;

		[SerializeField]
		private Sprite _barmanBody;

		[SerializeField]
		private Sprite _barmanHand;

		[SerializeField]
		private Sprite _barmanFace;

		public Sprite BarmanBody
		{
			get
			{
				return _barmanBody;
			}
			set
			{
				_barmanBody = value;
			}
		}

		public Sprite BarmanHand
		{
			get
			{
				return _barmanHand;
			}
			set
			{
				_barmanHand = value;
			}
		}

		public Sprite BarmanFace
		{
			get
			{
				return _barmanFace;
			}
			set
			{
				_barmanFace = value;
			}
		}

		public string ID
		{
			get
			{
				return _id;
			}
		}
	}
}
