/*
 * Turns mouse or touch input into start and end events for a spawn request and reports where the
 * press is in world space. On desktop the left button drives the state. On touch devices the first
 * new touch not over UI is tracked by its finger ID until that finger is gone, and other fingers
 * are ignored. GetSpawnPressPosition maps the press onto the active pot's spawn region.
 */
#region

using System;
using Assets.Scripts.Common;
using UnityEngine;
using GlobalConstants = Assets.Scripts.General.GlobalConstants;

#endregion

namespace Assets.Scripts.Game
{
	internal class InputManager : MonoBehaviour
	{
		public GameManager GameManager;

		private bool _inputActive;
		private int _activeFingerID;

		public event EventHandler OnSpawnRequestStarted;
		public event EventHandler OnSpawnRequestEnded;
		
		public void Update ()
		{
			if (GameHelper.IsOnDesktopPlatform ())
			{
				if (!_inputActive)
				{
					if (Input.GetMouseButtonDown (0) && !Helper.IsPointerOverUI ())
					{
						_inputActive = true;
						if (OnSpawnRequestStarted != null)
							OnSpawnRequestStarted (this, EventArgs.Empty);
					}
				}
				else if (Input.GetMouseButtonUp (0))
				{
					_inputActive = false;
					if (OnSpawnRequestEnded != null)
						OnSpawnRequestEnded (this, EventArgs.Empty);
				}
			}
			else
			{
				if (!_inputActive)
				{
					for (var i = 0; i < Input.touchCount; ++i)
					{
						var touch = Input.GetTouch (i);
						if (touch.phase == TouchPhase.Began && !Helper.IsTouchOverUI (touch))
						{
							_inputActive = true;
							_activeFingerID = touch.fingerId;
							if (OnSpawnRequestStarted != null)
								OnSpawnRequestStarted (this, EventArgs.Empty);
							break;
						}
					}

					if (!_inputActive)
						return;
				}
				// The search leaves activeTouch at the matching finger or, if none matches, at the
				// last touch. A different finger ID or no touches at all therefore means the
				// tracked finger has lifted.
				if (_inputActive)
				{
					var activeTouch = new Touch ();
					for (var i = 0; i < Input.touchCount; ++i)
					{
						activeTouch = Input.GetTouch (i);
						if (activeTouch.fingerId == _activeFingerID)
							break;
					}
					
					if (Input.touchCount == 0 || activeTouch.fingerId != _activeFingerID)
					{
						_inputActive = false;
						if (OnSpawnRequestEnded != null)
							OnSpawnRequestEnded (this, EventArgs.Empty);
					}
				}
			}
		}

		public Vector2 GetPressPosition ()
		{
			if (GameHelper.IsOnDesktopPlatform ())
			{
				return Camera.main.ScreenToWorldPoint (Input.mousePosition);
			}
			var activeTouch = new Touch ();
			for (var i = 0; i < Input.touchCount; ++i)
			{
				activeTouch = Input.GetTouch (i);
				if (activeTouch.fingerId == _activeFingerID)
					break;
			}
			return Camera.main.ScreenToWorldPoint (activeTouch.position);
		}

		public Vector2 GetSpawnPressPosition ()
		{
			if (GameHelper.IsOnDesktopPlatform ())
			{
				return Camera.main.ScreenToWorldPoint (Input.mousePosition);
			}
			var activeTouch = new Touch ();
			for (var i = 0; i < Input.touchCount; ++i)
			{
				activeTouch = Input.GetTouch (i);
				if (activeTouch.fingerId == _activeFingerID)
					break;
			}
			// Touch x becomes a 0–1 fraction of screen width centred on the camera. A touch at the
			// camera's x gives 0.5 and the region's midpoint, and the left screen edge gives 0 and
			// bounds.min.x. Lerp clamps values outside that range, and y is pinned to the spawn
			// point.
			var worldX = Camera.main.ScreenToWorldPoint (activeTouch.position).x;
			return new Vector2(Mathf.Lerp (GameManager.ActivePot.TouchSpawnRegion.bounds.min.x , GameManager.ActivePot.TouchSpawnRegion.bounds.max.x,
			                 (worldX - Camera.main.transform.position.x + GlobalConstants.ScreenAreaInUnits.size.x / 2f) / GlobalConstants.ScreenAreaInUnits.size.x),
			                             GameManager.ActivePot.SpawnPoint.position.y);
		}
	}
}
