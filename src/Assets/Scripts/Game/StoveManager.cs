/*
 * Keeps at most three live stoves. Below that count each request instantiates a new stove; after
 * that the oldest stove is recycled: it is taken off the front, its fire is turned off, it is
 * re-centred and it is appended as newest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class StoveManager : MonoBehaviour 
    {
        public Stove StovePrefab;

        private List<Stove> _activeStoves = new List<Stove>(5);

        public Stove AddNewStove(float centerXPos)
        {
            Stove newStove;
            // With three stoves in use, a fourth request reuses the stove at index 0, the oldest
            // one.
            if (_activeStoves.Count < 3)
            {
                newStove = Instantiate(StovePrefab);
            }
            else
            {
                newStove = _activeStoves[0];
                _activeStoves.RemoveAt(0);
                newStove.GasFire.TurnOff();
            }

            newStove.transform.SetParent(this.transform);
            newStove.SetCenterX(centerXPos);
            _activeStoves.Add(newStove);

            return newStove;
        }
    }
}
