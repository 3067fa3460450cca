/*
 * DamageVFXConfig carries a position, a lifetime and an optional display to notify.
 * BlockerDamageVFX.Configure moves to that position and schedules Cleanup after the lifetime with
 * Invoke. Cleanup notifies the display once, clears the reference, and despawns into the
 * "Particles" pool unless OnDespawned already ran.
 */
using UnityEngine;

namespace DorlaRia
{
	public class DamageVFXConfig
	{
		public readonly AnimatedDisplay DisplayToNotify;
		public readonly Vector3 Position;
		public readonly float Duration;
		
		public DamageVFXConfig(AnimatedDisplay displayToNotify, Vector3 position, float duration)
		{
			this.DisplayToNotify = displayToNotify;
			this.Position = position;
			this.Duration = duration;
		}
	}

	public class BlockerDamageVFX : MonoBehaviour
	{
		protected bool _despawned = false;
		protected AnimatedDisplay _displayToNotify;
		
		public void Configure(object configObject)
		{
			//reset
			this._despawned = false;
			
			//set
			var config = configObject as DamageVFXConfig;
			// A config of the wrong type ends the effect immediately instead of placing it.
			if (config == null)
			{
				this.Cleanup();
				return;
			}
			
			this.transform.position = config.Position;
			this._displayToNotify = config.DisplayToNotify;

			//cleanup after duration
			this.Invoke("Cleanup", config.Duration);
		}

		/// <summary>
		/// Cancelling the pending Invoke stops an early despawn from firing Cleanup later on a
		/// reused instance.
		/// </summary>
		private void OnDespawned()
		{
			this._despawned = true;
			this.CancelInvoke();
		}
		
		private void Cleanup()
		{
			//try and cancel all scheduled callbacks / invokes
			this.CancelInvoke();

			//notify display
			if (this._displayToNotify != null)
			{
				this._displayToNotify.OnParticleAnimFinished();
				this._displayToNotify = null;
			}

			//despawn self
			if ( ! this._despawned )
			{
				PathologicalGames.PoolManager.Pools[ "Particles" ].Despawn( this.transform );
			}
		}
	}
}
