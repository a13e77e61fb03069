/*
 * Defines an empty component class with no fields or methods.
 */
using UnityEngine;

namespace ProjectCoffee
{
	public class OutTable : MonoBehaviour {
	}
}
