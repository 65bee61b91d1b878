/*
 * Event data that carries the game object a pot cover collided with.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class PotCoverCollisionEventArgs : EventArgs
    {
        public PotCoverCollisionEventArgs(GameObject colliderGameObject)
        {
            ColliderGameObject = colliderGameObject;
        }

        public GameObject ColliderGameObject { get; private set; }
    }
}
