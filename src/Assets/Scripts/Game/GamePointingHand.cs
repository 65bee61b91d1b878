/*
 * Shows the pointing hand on the active pot 0.06 s after start and destroys itself when popcorn
 * spawning first begins. It unsubscribes before Destroy so the manager keeps no handler to the
 * destroyed object.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Assets.Scripts.Game
{
	internal class GamePointingHand : MonoBehaviour
	{
		public PointingHand PointingHand;
		public GameManager GameManager;

		public void Start ()
		{
			GameManager.PopcornManager.StartedSpawning += PopcornManagerOnStartedSpawning;
			Invoke ("MakeHandVisible", 0.06f);
		}

		private void PopcornManagerOnStartedSpawning (object sender, EventArgs eventArgs)
		{
			GameManager.PopcornManager.StartedSpawning -= PopcornManagerOnStartedSpawning;
			Destroy (gameObject);
		}

		private void MakeHandVisible ()
		{
			PointingHand.SetPot (GameManager.ActivePot);
		}
	}
}
