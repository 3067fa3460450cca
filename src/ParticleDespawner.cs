/*
 * Each time the pool spawns this object, it schedules a return to the "Particles" pool after
 * DespawnDelayInSeconds, at most once per spawn.
 */
using UnityEngine;

namespace DorlaRia
{
	public class ParticleDespawner : MonoBehaviour
	{
		[Range( 0.1f, 5.0f )]
		public float DespawnDelayInSeconds = 1.0f;

		private bool _despawned = false;

		private void OnSpawned()
		{
			this._despawned = false;
			this.Invoke( "Despawn", this.DespawnDelayInSeconds );
		}

		private void Despawn()
		{
			if ( !this._despawned )
			{
				PathologicalGames.PoolManager.Pools[ "Particles" ].Despawn( this.transform );
				this._despawned = true;
			}
		}
	}
}
