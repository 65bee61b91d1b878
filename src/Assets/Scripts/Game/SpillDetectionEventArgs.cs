/*
 * Event data that carries the game object a spill detector reported.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class SpillDetectionEventArgs : EventArgs
    {
        public SpillDetectionEventArgs(GameObject obj)
        {
            Obj = obj;
        }

        public GameObject Obj { get; private set; }
    }
}
