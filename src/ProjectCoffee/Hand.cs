/*
 * Serializable data for one hand look, edited in the Inspector: an ID with opened and closed
 * sprites, each exposed through a read-only property, while _name has no accessor.
 */
using UnityEngine;

namespace ProjectCoffee
{
    [System.Serializable]
    public class Hand
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private string _handID;

        [SerializeField]
        private Sprite _handOpened;

        [SerializeField]
        private Sprite _handClosed;

        public Sprite HandOpened
        {
            get
            {
                return _handOpened;
            }
        }
        public Sprite HandClosed
        {
            get
            {
                return _handClosed;
            }
        }
        public string HandID
        {
            get
            {
                return _handID;
            }
        }
    }

}
