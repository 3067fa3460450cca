/*
 * Configures a pooled pop effect from an ExplosionConfig. It places and optionally rotates itself,
 * scales its sprites, sizes and tints its particles by piece color, and emits leftover sparkles
 * whose count grows with the splash size. It then schedules Cleanup through IScheduler after the
 * explicit or default duration. Cleanup notifies the display when requested and despawns into the
 * "Particles" pool. OnDespawned cancels any pending scheduled action and sets the flag, so a later
 * Cleanup does not despawn again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DorlaRia
{
	public class JellyPopVFX : MonoBehaviour
	{
	    public const int NO_SCHEDULED_CALLBACK = -1;

	    public List<SpriteRenderer> SpriteRenderers;
		public List<ParticleSystem> ParticleSystems;
		public ParticleSystem leftoverSparkles;

		public bool randomStartupRotation = false;

		public Color TintFirst;
		public Color TintSecond;
		public Color TintThird;
		public Color TintFourth;
		public Color TintFifth;
		public float initalParticleScaleModifier = 1;

		public bool leftoverSparkleColored = false;
		public int leftoverSparklesMin = 4;
		public int leftoverSparklesMax = 30;
		public float minShapeSize = 1.55f;
		public float maxShapeSize = 11.25f;

		[Range(0.4f, 2.0f)]
		public float Duration = 0.5f;

		protected bool _despawned;

		/// <summary>
		/// Holds the scheduler id of the pending Cleanup, or NO_SCHEDULED_CALLBACK when none is
		/// pending.
		/// </summary>
		private int _scheduledCallback = NO_SCHEDULED_CALLBACK;

		public void Configure(object configObject)
		{
			this._despawned = false;

			ExplosionConfig config = (configObject as ExplosionConfig);
			SetupSortingLayer(config.SortingLayerID);
			SetupStartingTransforms(config);
			SetStartingColorTints(GetExplosionTintFor(config.PieceColor));
			SetupCallback(config);
			SetupLeftoverSparkles(config);
		}

		protected Color GetExplosionTintFor(PuzzlePieceColor color)
		{
			switch (color)
			{
				case PuzzlePieceColor.First:
					return TintFirst;

				case PuzzlePieceColor.Second:
					return TintSecond;

				case PuzzlePieceColor.Third:
					return TintThird;

				case PuzzlePieceColor.Fourth:
					return TintFourth;

				case PuzzlePieceColor.Fifth:
					return TintFifth;

				default:
					return Color.white;
			}
		}

		protected void SetupSortingLayer(int layerID)
		{
			if (this.SpriteRenderers != null)
			{
				foreach (SpriteRenderer s in this.SpriteRenderers)
				{
					s.sortingLayerID = layerID;
				}
			}
		}

		protected void SetupStartingTransforms(ExplosionConfig config)
		{
			this.transform.position = config.Position;
			if (this.randomStartupRotation)
			{
				this.transform.Rotate( new Vector3( 0, 0, UnityEngine.Random.Range( 0f, 360f ) ) );
			}
			SetupSpriteRendererStartingScales(config);
		}
		protected void SetupSpriteRendererStartingScales(ExplosionConfig config)
		{
			Vector3 scaleVector = new Vector3(config.InitialScale, config.InitialScale);

			if (this.SpriteRenderers != null)
			{
				foreach (SpriteRenderer r in this.SpriteRenderers)
				{
					r.transform.localScale = scaleVector;
				}
			}
			if (this.ParticleSystems != null)
			{
				foreach (ParticleSystem ps in this.ParticleSystems)
				{
					// Particle start size is half the final splash scale times the modifier: a
					// final scale of 6 with modifier 1 gives 3.
					ps.startSize = config.SplashFinalScale * 0.5f * initalParticleScaleModifier;
				}
			}
		}

		protected void SetupLeftoverSparkles(ExplosionConfig config)
		{
			if (leftoverSparkles != null)
			{
				// Maps splash size onto the sparkle range: with bounds 1.55 and 11.25, a scale of
				// 6.4 gives t = 0.5 and Lerp(4, 30, 0.5) = 17 sparkles. Mathf.Lerp clamps t, so
				// sizes outside the bounds give 4 or 30.
				float finisherSize = (config.SplashFinalScale) - minShapeSize;
				finisherSize = finisherSize / (maxShapeSize - minShapeSize);

				int sparkleCount = UnityEngine.Mathf.RoundToInt(UnityEngine.Mathf.Lerp(leftoverSparklesMin, leftoverSparklesMax, finisherSize));

				leftoverSparkles.transform.localScale = new Vector3(config.SplashFinalScale, config.SplashFinalScale, config.SplashFinalScale);
				leftoverSparkles.Emit(sparkleCount);
			}
		}

		protected void SetStartingColorTints(Color tintColor)
		{
			SetSpriteColorTint(tintColor);
			SetParticlesStartingColorTinit(tintColor);
		}

		protected void SetSpriteColorTint(Color tintColor)
		{
			if (this.SpriteRenderers != null)
			{
				foreach (SpriteRenderer r in this.SpriteRenderers)
				{
					r.color = tintColor;
				}
			}
		}

		protected void SetParticlesStartingColorTinit(Color tintColor)
		{
			if (this.ParticleSystems != null)
			{
				foreach (ParticleSystem ps in this.ParticleSystems)
				{
					ps.startColor = tintColor;
				}
			}
			// Without leftoverSparkleColored, the sparkles keep their own start color.
			if (leftoverSparkles != null && leftoverSparkleColored)
			{
				leftoverSparkles.startColor = tintColor;
			}
		}

		protected void SetupCallback(ExplosionConfig config)
		{
			float duration;
			if (!config.ExplosionTimeInSeconds.TryGetValue(out duration))
			{
				duration = this.Duration;
			}

			this._scheduledCallback = ServiceLocator.Get<IScheduler>().ScheduleAction(() => 
			{
				this.Cleanup( config );
			}, duration );
		}

		/// <summary>
		/// Cancels only when an id is pending and the scheduler is still registered.
		/// </summary>
		protected void OnDespawned()
		{
			if ( this._scheduledCallback != NO_SCHEDULED_CALLBACK && ServiceLocator.Has<IScheduler>() )
			{
				ServiceLocator.Get<IScheduler>().CancelAction( this._scheduledCallback );
				this._scheduledCallback = NO_SCHEDULED_CALLBACK;
			}

			this._despawned = true;
		}

		protected void Cleanup(ExplosionConfig config)
		{
			//clear callback ID, it is already canceled automatically
			this._scheduledCallback = NO_SCHEDULED_CALLBACK;

			if (config.CallBackWhenFinished)
			{
				if (config.DisplayToNotify != null)
				{
					config.DisplayToNotify.OnParticleAnimFinished();
				}
			}

			//despawn self
			if (!this._despawned)
			{
				PathologicalGames.PoolManager.Pools["Particles"].Despawn(this.transform);
			}
		}
	}
}
