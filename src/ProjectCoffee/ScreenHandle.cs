/*
 * Toggles the active state of a screen GameObject, but only for screens registered in screenList;
 * any other object passed in is left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProjectCoffee
{
    public class ScreenHandle : SingletonMonoBehaviour<ScreenHandle>
    {

        [SerializeField]
        private List<GameObject> screenList = new List<GameObject>();

        public void ShowScreen(GameObject screen)
        {
            // Every matching entry is toggled, so a screen listed twice is flipped twice and ends
            // where it started.
            for (int i = 0; i < screenList.Count; i++)
            {
                if (screen == screenList[i])
                {
                    if (screenList[i].activeSelf)
                    {
                        screenList[i].SetActive(false);
                    }
                    else
                    {
                        screenList[i].SetActive(true);
                    }
                }
            }
        }
    }
}
