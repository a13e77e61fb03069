/*
 * An empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;


namespace ProjectCoffee
{
	public class StoreKitEventListener : MonoBehaviour
	{
	}
}
