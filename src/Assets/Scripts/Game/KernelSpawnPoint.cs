/*
 * Records the mouse's world position on each press and disables itself when the left button is
 * released, which stops its Update.
 */
#region

using UnityEngine;

#endregion

namespace Assets.Scripts.Game
{
	internal class KernelSpawnPoint : MonoBehaviour
	{
		public PolygonCollider2D SpawnRegion;

		private Vector2 _origin;
		
		public void Update ()
		{
			if (Input.GetMouseButtonDown (0))
			{
				_origin = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			}
			if (Input.GetMouseButton (0))
			{
			}
			else if (Input.GetMouseButtonUp (0))
			{
				enabled = false;
			}
		}
	}
}
