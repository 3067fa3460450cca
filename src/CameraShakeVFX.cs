/*
 * Provides three kinds of pop feedback: a camera shake driven by the level's pop events, a
 * parameter holder describing an explosion, and a pooled sprite explosion animated from that
 * holder. CameraShakeVFX subscribes to ILevelPlayService.OnPop when PlayLevel is called. It shakes
 * the camera with a strength scaled by piece size, and only a bigger pop can interrupt a running
 * shake. JellyExplosionVFX.Configure reads an ExplosionConfig and builds up to two DOTween
 * sequences, timed as fractions of one duration. When the last sequence completes, the explosion
 * despawns itself into the "Particles" pool, optionally notifying a display first, and its
 * _despawned flag prevents a second despawn.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace DorlaRia
{
	public class CameraShakeVFX : MonoBehaviour
	{
		[Range(0.01f, 1f)]
		public float ShakeDuration = 0.2f;
		[Range(0.01f, 1f)]
		public float DefaultStrength = 0.02f;
		[Range(0, 100)]
		public int Vibrato = 30;

		[Range(4, 20)]
		public int MinPopSize = 10;

		private Camera _camera;
		private Camera MyCamera => this._camera ?? (this._camera = this.GetComponent<Camera>());

		/// <summary>
		/// Zero means no shake is running; otherwise it holds the size of the piece whose shake is
		/// playing.
		/// </summary>
		private int currentlyShakingSize;
		private Sequence _tween;

		/// <summary>
		/// Removing before adding means repeated calls leave a single OnPop subscription.
		/// </summary>
		public void PlayLevel()
		{
			this.RemoveListeners();
			this.AddListeners();
		}

		private void OnDestroy()
		{
			this.RemoveListeners();
		}

		private void AddListeners()
		{
			ServiceLocator.Get<ILevelPlayService>().OnPop += HandlePiecePop;
		}

		/// <summary>
		/// The Has check lets OnDestroy run even after the service is no longer registered.
		/// </summary>
		private void RemoveListeners()
		{
			if (ServiceLocator.Has<ILevelPlayService>())
			{
				ServiceLocator.Get<ILevelPlayService>().OnPop -= HandlePiecePop;
			}
		}

		/// <summary>
		/// With MinPopSize 10, a size-12 pop starts a shake, a size-11 pop during that shake is
		/// ignored, and a size-15 pop replaces it.
		/// </summary>
		private void HandlePiecePop(IPuzzlePiece poppedPiece)
		{
			if (poppedPiece.Size < this.MinPopSize)
			{
				return;
			}

			// Kill(true) completes the running shake before killing it, so its OnComplete zeroes
			// currentlyShakingSize; ShakeForPop then sets the new size.
			if (this.currentlyShakingSize > 0)
			{
				//smaller or same, dont shake
				if (poppedPiece.Size <= this.currentlyShakingSize)
				{
					return;
				}

				//bigger than before, cancel shake
				this._tween.Kill(true);
			}

			this.ShakeForPop(poppedPiece.Size);
		}

		/// <summary>
		/// Strength grows linearly with size: the default 0.02 times a size-10 piece gives 0.2.
		/// OnComplete makes bigger pops eligible again, and OnKill drops the sequence reference.
		/// </summary>
		private void ShakeForPop(int size)
		{
			this.currentlyShakingSize = size;
			this._tween = DOTween.Sequence().Append(
																	MyCamera.DOShakePosition(
																		this.ShakeDuration, //duration
																		this.DefaultStrength * size,//strength
																		this.Vibrato, //vibrato
																		90f //randomness
																	).OnComplete(() =>
																	{
																		//after first shake concludes, then make valid for new shake on bigger size
																		this.currentlyShakingSize = 0;

																	})).SetRecyclable(true).OnKill(() =>
			{
				//when the tween is killed for whatever reason, make sure reference is cleared
				this._tween = null;
			});
	    }
	}

	/// <summary>
	/// Immutable explosion parameters, except CallBackWhenFinished: the constructor leaves it
	/// false, and a caller sets it to ask for OnParticleAnimFinished when the effect ends.
	/// </summary>
	public class ExplosionConfig
	{
		//input position - in world space
		public readonly Vector2 Position;
		public readonly float InitialScale;
		public readonly float SplashFinalScale;
		/// <summary>
		/// When empty, the effect falls back to its own Duration.
		/// </summary>
		public readonly Option<float> ExplosionTimeInSeconds;
		public readonly AnimatedDisplay DisplayToNotify;
		public readonly PuzzlePieceColor PieceColor;
	    public readonly int SortingLayerID;


	    public bool CallBackWhenFinished;
		public ExplosionConfig(AnimatedDisplay displayToNotify, Vector2 pos, float initScale, float finalScale, Option<float> duration, PuzzlePieceColor color, int sortingLayerID)
		{
			this.Position = pos;
			this.InitialScale = initScale;
			this.SplashFinalScale = finalScale;
			this.ExplosionTimeInSeconds = duration;
			this.DisplayToNotify = displayToNotify;
			this.PieceColor = color;
			this.SortingLayerID = sortingLayerID;
	    }
	}

	public class JellyExplosionVFX : MonoBehaviour
	{
		public SpriteRenderer RingSpriteRenderer;
		public SpriteRenderer ConfirmationSpriteRenderer;
		public SpriteRenderer FlashSpriteRenderer;
		public SpriteRenderer ParticleSpriteRenderer;

		public Sprite RingSprite;
		public Sprite ConfirmationSpriteK1;
		public Sprite ConfirmationSpriteK2;
		public Sprite FlashSprite;
		public Sprite ParticleSprite;

		/// <summary>
		/// TintOtherVisuals controls the ring and particle sprites; TintConfirmation controls the
		/// confirmation and flash sprites.
		/// </summary>
		public bool TintOtherVisuals;
		public bool TintConfirmation = true;
		public Color TintFirst;
		public Color TintSecond;
		public Color TintThird;
		public Color TintFourth;
		public Color TintFifth;

		public Ease EasingFunction = Ease.OutQuad;
		[Range(0.4f, 2.0f)]
		public float Duration = 0.5f;

		/// <summary>
		/// All Start, End and Change values below are fractions of the explosion duration, not
		/// seconds.
		/// </summary>
		[Range(0f, 1f)] public float BlastRingAnimStart = 0f;
		[Range(0f, 1f)] public float BlastRingAnimEnd = 0.4f;
		[Range(0f, 20f)] public float RingFinalScale = 10f;

	    [Range(0f, 1f)] public float FlashAnimStart = 0.2f;
		[Range(0f, 1f)] public float FlashAnimEnd = 0.5f;
		[Range(0f, 1f)] public float FlashStartingScale = 0.0f;

	    [Range(0f, 1f)] public float ParticleAnimStart = 0.2f;
		[Range(0.1f, 1f)] public float ParticleFadeStart = 0.2f;
		[Range(0f, 1f)] public float ParticleAnimEnd = 0.9f;

	    [Range(0f, 1f)] public float BlastConfirmStart = 0.2f;
		[Range(0.1f, 1f)] public float BlastConfirmChange = 0.5f;
		[Range(0.1f, 1f)] public float BlastConfirmFadeStart = 0.75f;

		private Sequence _firstTween;
		private Sequence _secondTween;
		private bool _despawned;


		private void OnValidate()
		{
		}

		/// <summary>
		/// Any color outside the five listed gets plain white.
		/// </summary>
		private Color GetExplosionTintFor(PuzzlePieceColor color)
		{
			switch (color)
			{
				case PuzzlePieceColor.First:
					return this.TintFirst;

				case PuzzlePieceColor.Second:
					return this.TintSecond;

				case PuzzlePieceColor.Third:
					return this.TintThird;

				case PuzzlePieceColor.Fourth:
					return this.TintFourth;

				case PuzzlePieceColor.Fifth:
					return this.TintFifth;

				default:
					return Color.white;
			}
		}

		private void SetupSortingLayer(int layerID){
			this.RingSpriteRenderer.sortingLayerID = layerID;
			this.ConfirmationSpriteRenderer.sortingLayerID = layerID;
			this.FlashSpriteRenderer.sortingLayerID = layerID;
			this.ParticleSpriteRenderer.sortingLayerID = layerID;
	    }

		/// <summary>
		/// configObject must be an ExplosionConfig; otherwise config is null and the first member
		/// access throws.
		/// </summary>
		public void Configure(object configObject)
		{
			this._despawned = false;
			ExplosionConfig config = (configObject as ExplosionConfig);
			this.SetupSortingLayer(config.SortingLayerID);

			this.transform.position = config.Position;
			// Rotate is relative, so each reuse of a pooled instance adds a random turn to its
			// current rotation.
			this.transform.Rotate( new Vector3( 0, 0, UnityEngine.Random.Range( 0f, 360f ) ) );
			Vector3 scaleVector = new Vector3(config.InitialScale, config.InitialScale);

			Transform ringTransform = this.RingSpriteRenderer.transform;
			Transform confirmationTransform = this.ConfirmationSpriteRenderer.transform;
			Transform flashTransform = this.FlashSpriteRenderer.transform;
			Transform particleTransform = this.ParticleSpriteRenderer.transform;

			ringTransform.localScale = scaleVector;
			confirmationTransform.localScale = scaleVector;

			Vector3 finalScaleVector = new Vector3(config.SplashFinalScale, config.SplashFinalScale);
			Vector3 deltaScaleVector = finalScaleVector - scaleVector;
			// The flash starts part of the way toward the final scale: with an initial scale of 1,
			// a final scale of 5 and FlashStartingScale 0.25, it starts at 2.
			flashTransform.localScale = scaleVector + deltaScaleVector * this.FlashStartingScale;
			particleTransform.localScale = scaleVector;

			this.RingSpriteRenderer.sprite = this.RingSprite;
			this.ConfirmationSpriteRenderer.sprite = this.ConfirmationSpriteK1;
			this.FlashSpriteRenderer.sprite = this.FlashSprite;
			this.ParticleSpriteRenderer.sprite = this.ParticleSprite;

			Color tintColor = GetExplosionTintFor(config.PieceColor);

			this.RingSpriteRenderer.color = (this.TintOtherVisuals) ? tintColor : Color.white;
			this.ConfirmationSpriteRenderer.color = (this.TintConfirmation) ? tintColor : Color.white;
			this.FlashSpriteRenderer.color = (this.TintConfirmation) ? tintColor : Color.white;
			this.ParticleSpriteRenderer.color = (this.TintOtherVisuals) ? tintColor : Color.white;

			float duration;
			// An explicit duration in the config overrides the inspector Duration.
			if (!config.ExplosionTimeInSeconds.TryGetValue(out duration))
			{
				duration = this.Duration;
			}

			this._firstTween = DOTween.Sequence();

			if (this.RingSprite != null)
			{
				// Join runs the fade alongside the ring scale. With a duration of 0.5, start 0 and
				// end 0.4, both run for 0.2 s from time 0.
				this._firstTween.Insert(this.BlastRingAnimStart * duration, ringTransform.DOScale(this.RingFinalScale, (this.BlastRingAnimEnd - this.BlastRingAnimStart) * duration)).Join(this.RingSpriteRenderer.DOFade(0f, (this.BlastRingAnimEnd - this.BlastRingAnimStart) * duration));
			}

			if (this.FlashSprite != null)
			{
				this._firstTween.Insert(this.FlashAnimStart * duration, flashTransform.DOScale(config.SplashFinalScale, (this.FlashAnimEnd - this.FlashAnimStart) * duration)).Join(this.FlashSpriteRenderer.DOFade(0f, (this.FlashAnimEnd - this.FlashAnimStart) * duration));
			}

			if (this.ParticleSprite != null)
			{
				// Scale and fade have separate start times: with a duration of 0.5, the scale runs
				// from 0.1 s for 0.35 s, and the fade starts at ParticleFadeStart × 0.5 and ends
				// at the same moment.
				this._firstTween.Insert(this.ParticleAnimStart * duration, particleTransform.DOScale(config.SplashFinalScale, (this.ParticleAnimEnd - this.ParticleAnimStart) * duration)).Insert(this.ParticleFadeStart * duration, this.ParticleSpriteRenderer.DOFade(0f, (this.ParticleAnimEnd - this.ParticleFadeStart) * duration));
			}

			// The ease applies across the whole first sequence, not per inserted tween.
			this._firstTween.SetEase(this.EasingFunction).SetRecyclable(true).OnKill(() =>
			{
				this._firstTween = null;
			});

			var couldSetSecondTween = false;

			// The confirmation scales up, swaps from K1 to K2 when the scale finishes, then fades
			// linearly until the full duration. Its completion notifies the display and cleans up.
			// Without both sprites, Cleanup hooks onto the first sequence instead, and no
			// notification is sent.
			if (this.ConfirmationSpriteK1 != null && this.ConfirmationSpriteK2 != null)
			{
				this._secondTween = DOTween.Sequence().Insert(this.BlastConfirmStart * duration, confirmationTransform.DOScale(config.SplashFinalScale,
					(this.BlastConfirmChange - this.BlastConfirmStart) * duration).SetEase(this.EasingFunction).OnComplete(() =>
					{
						this.ConfirmationSpriteRenderer.sprite = this.ConfirmationSpriteK2;
					})).Insert(this.BlastConfirmFadeStart * duration, this.ConfirmationSpriteRenderer.DOFade(0, (1f - this.BlastConfirmFadeStart) * duration).SetEase(Ease.Linear)).OnComplete(() =>
					{
						if (config.CallBackWhenFinished)
						{
							if (config.DisplayToNotify != null)
							{
								config.DisplayToNotify.OnParticleAnimFinished();
							}
						}

						this.Cleanup();
					}).SetRecyclable(true).OnKill(() =>
					{
						this._secondTween = null;
					});

				couldSetSecondTween = true;
			}
			else
			{
				this._firstTween.OnComplete(this.Cleanup);
			}

			// Both sequences start in the same frame, so their fractional timings line up.
			this._firstTween.Play();

			if (couldSetSecondTween)
				this._secondTween.Play();
		}

		/// <summary>
		/// The flag is set before completing the sequences, so the completion callbacks reach
		/// Cleanup without despawning a second time.
		/// </summary>
		private void OnDespawned()
		{
			this._despawned = true;

			this._firstTween.Complete();
			if ( this._secondTween != null ) this._secondTween.Complete();
		}

		/// <summary>
		/// Runs from sequence completion; it despawns only when the pool has not already done so.
		/// </summary>
		private void Cleanup()
		{
			//despawn self
			if ( ! this._despawned )
			{
				PathologicalGames.PoolManager.Pools[ "Particles" ].Despawn( this.transform );
			}
		}
	}
}
