/*
 * Plays one impact sound when a kernel hits the pot body and at most one when it hits another
 * kernel. Hits during the first StartDelay seconds and hits slower than VelocitySoundLimit are
 * ignored.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Assets.Scripts.Game
{
	internal class KernelHitAudio : MonoBehaviour
	{
		public List<AudioClip> MetalHitSounds; 
		public List<AudioClip> SelfHitSounds; 
		public AudioSource MetalHitAudioSource;
		public AudioSource SelfHitAudioSource;
		
		public float PlayInterval = 0.05f;
		public float VelocitySoundLimit = 0.05f;
		public float StartDelay = 0.6f;

		/// <summary>
		/// This field is static, so PlayInterval throttles sounds across all kernels together:
		/// after any kernel plays, the others stay silent for 0.05 s by default.
		/// </summary>
		private static float _lastPlayTime;
		private float _startTime;
		private bool _playedSelfHit;

		public void Start ()
		{
			_startTime = Time.time;
		}

		public void OnCollisionEnter2D (Collision2D coll)
		{
			// Unity still sends collisions to a disabled component, so a kernel that was disabled
			// after its metal hit is silenced here.
			if (!enabled)
				return;
			if (Time.time - _startTime < StartDelay)
				return;
			
			if (Time.time - _lastPlayTime >= PlayInterval)
			{
				if (coll.relativeVelocity.magnitude > VelocitySoundLimit)
				{
					AudioClip clip;
					if (coll.collider.gameObject.CompareTag ("PotBody"))
					{
						if (MetalHitSounds.Count == 1)
							clip = MetalHitSounds[0];
						else
							clip = MetalHitSounds[Random.Range (0, MetalHitSounds.Count)];

						_lastPlayTime = Time.time;
						MetalHitAudioSource.clip = clip;
						MetalHitAudioSource.Play ();

						// Disabling after the metal hit makes later collisions return early at the
						// enabled check, so each kernel plays the metal sound once.
						enabled = false;
					}
					else if (!_playedSelfHit && coll.collider.gameObject.CompareTag ("Kernel"))
					{
						if (SelfHitSounds.Count == 1)
							clip = SelfHitSounds[0];
						else
							clip = SelfHitSounds[Random.Range (0, SelfHitSounds.Count)];

						_playedSelfHit = true;
						_lastPlayTime = Time.time;
						SelfHitAudioSource.clip = clip;
						SelfHitAudioSource.Play ();
					}
				}
			}
		}
	}
}
