/*
 * Drives a sprite display through three kinds of animation and tracks whether each is running:
 * Animation clips that change SpriteIndexToShow, DOTween sequences, and particle prefabs spawned
 * from a pool. When SpriteIndexToShow rounds to a new frame, Update copies it to the
 * SpriteRenderer, both while a sprite animation runs and in the editor. A non-interruptible clip
 * makes later clips wait in a queue, and OnSpriteAnimFinished starts the next one. Actions given
 * to CallWhenReady wait in a second queue and run one at a time, once no blocking animation is
 * active. ConfigureForColour loads the sprite set, and Reset clears the queues and flags.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DorlaRia
{
	[ExecuteInEditMode, RequireComponent (typeof(Animation))]
	public class AnimatedDisplay : BasicDisplay
	{
		/// <summary>
		/// Size thresholds for GetSizeTypeForSize: sizes 1 or less map to Normal, 2 to 11 to
		/// Medium, and 12 or more to Fat.
		/// </summary>
		public const int MEDIUM_ABOVE = 1;
		public const int FAT_ABOVE = 11;

		protected Animation _animation;

		protected bool _isAnimatingSprites = false;
		protected AnimationClipInfo _currentAnim;
		protected Sequence _currentTween = null;

		public SpriteCollectionContainer Sprites;
		public float SpriteIndexToShow;

		protected PuzzlePieceColor _pieceColor;

		protected Queue<AnimationClipInfo> _spriteAnimationQueue = new Queue<AnimationClipInfo>();
		protected Queue<Action> _actionQueue = new Queue<Action>();

		/// <summary>
		/// Starts at -1, which differs from any index a sprite can have, so the first Update check
		/// draws a sprite.
		/// </summary>
		protected int _currentSpriteIndex = -1;

		protected Animation MyAnimation
		{
			get
			{ 
				return _animation ?? (_animation = GetComponent<Animation> ());			
			}
		}

		public override bool IsAnimating
		{
			get
			{
				return IsAnimatingSprites || IsAnimatingTweens || IsAnimatingParticles;
			}
		}

		public bool IsAnimatingSprites
		{
			get
			{
				// An interruptible clip does not count as animating, so it never holds back
				// IsAnimating or the actions queued by CallWhenReady.
				return _isAnimatingSprites && !_currentAnim.IsInterruptible;
			}
		}

		public bool IsAnimatingTweens { get; protected set; }

		public bool IsAnimatingParticles { get; protected set; }

		protected void OnValidate()
		{
		}

		protected override void Update()
		{
			// handle manual sprite animations from script
			if (_isAnimatingSprites || !Application.isPlaying)
			{
				// Only the rounded value matters, so the sprite is not reassigned every frame;
				// moving from 2.2 to 2.4 does nothing, and reaching 2.6 switches to frame 3.
				if (_currentSpriteIndex != Mathf.RoundToInt(SpriteIndexToShow))
				{
					UpdateSprite();
				}
			}
		}

		#region Player related animation helpers

		protected virtual void PlaySpriteAnimation(string clipName, bool interruptible)
		{
			PlaySpriteAnimation(new AnimationClipInfo{ ClipName = clipName, IsInterruptible = interruptible});
		}

		protected virtual void PlayTweenAnimation(Sequence tween)
		{
			_currentTween = tween;
			IsAnimatingTweens = true;
			// The completion callback goes to OnTweenAnimFinished, which clears the tween flag and
			// may release one waiting action.
			tween.OnComplete(OnTweenAnimFinished).SetRecyclable(true).OnKill(() =>
			{
				tween = null;
			});
			tween.Play();
		}

		protected void DoPlayParticleAnimation(Transform spawnedPrefab, object configObject, bool independent)
		{
			// The |= means an independent effect never clears a flag that an earlier dependent
			// effect set; only OnParticleAnimFinished resets it.
			IsAnimatingParticles |= !independent;

			// Every component on the spawned object and on its children that has a Configure
			// method receives the config object.
			spawnedPrefab.BroadcastMessage("Configure", configObject);
		}

		protected virtual void PlayParticleAnimation(Transform vfx, object configObject, bool independent)
		{
			var spawnedPrefab = PathologicalGames.PoolManager.Pools["Particles"].Spawn(vfx);
			DoPlayParticleAnimation(spawnedPrefab, configObject, independent);
		}

		protected virtual void PlayParticleAnimation(string vfxName, object configObject, bool independent)
		{
			var spawnedPrefab = PathologicalGames.PoolManager.Pools["Particles"].Spawn(vfxName);
			DoPlayParticleAnimation(spawnedPrefab, configObject, independent);
		}


		protected virtual void PlaySpriteAnimation(AnimationClipInfo clipInfo)
		{
			// A running interruptible clip is stopped and replaced; a running non-interruptible
			// clip makes the new one wait in the queue until OnSpriteAnimFinished.
			if (_isAnimatingSprites)
			{
				if (_currentAnim.IsInterruptible)
				{
					MyAnimation.Stop();
				}
				else
				{
					_spriteAnimationQueue.Enqueue(clipInfo);
					return;
				}
			}

			_isAnimatingSprites = true;
			_currentAnim = clipInfo;
			MyAnimation.Play(clipInfo.ClipName);
		}

		protected virtual void SwapSprite(CachedJellySprite spriteToShow)
		{
			SwapSprite((int)spriteToShow);
		}

		protected virtual void SwapSprite(int spriteToShow)
		{
			// Unlike PlaySpriteAnimation, a swap made during a non-interruptible clip is dropped,
			// not queued.
			if (_isAnimatingSprites)
			{
				if (_currentAnim.IsInterruptible)
				{
					MyAnimation.Stop();
				}
				else
				{
					return;
				}
			}

			SpriteIndexToShow = spriteToShow;

			UpdateSprite();

			// The swap shows a still frame, so the flag is cleared and Update stops polling the
			// index.
			_isAnimatingSprites = false;
		}

		public void OnTweenAnimFinished()
		{
			IsAnimatingTweens = false;
			_currentTween = null;

			CallNextActionIfReady();
		}

		public void OnParticleAnimFinished()
		{
			IsAnimatingParticles = false;
			CallNextActionIfReady();
		}

		public void OnSpriteAnimFinished()
		{
			_isAnimatingSprites = false;

			// The next queued clip starts before any waiting action is considered, so on this path
			// actions wait until the clip queue is empty.
			if (_spriteAnimationQueue.Count > 0)
			{
				var nextAnim = _spriteAnimationQueue.Dequeue();
				PlaySpriteAnimation(nextAnim);
			}
			else
			{
				CallNextActionIfReady();
			}
		}

		protected void CallWhenReady(Action action)
		{
			_actionQueue.Enqueue(action);
			CallNextActionIfReady();
		}

		protected void CallNextActionIfReady()
		{
			// Runs at most one action per call; the rest wait for later finish callbacks or later
			// CallWhenReady calls.
			if (IsAnimatingSprites || IsAnimatingTweens || IsAnimatingParticles)
			{
				return;
			}

			if (_actionQueue.Count > 0)
			{
				var action = _actionQueue.Dequeue();
				action();
			}
		}

		#endregion

		#region General animation helper methods

		/// <summary>
		/// Examples: size 1 gives Normal, sizes 5 and 11 give Medium, and size 12 gives Fat.
		/// </summary>
		protected CollectionSizeType GetSizeTypeForSize(int size = 1)
		{
			if (size > MEDIUM_ABOVE && size <= FAT_ABOVE)
			{
				return CollectionSizeType.Medium;
			}
			else if (size > FAT_ABOVE)
			{
				return CollectionSizeType.Fat;
			}
			else
			{
				return CollectionSizeType.Normal;
			}
		}

		#endregion

		public override void ConfigureForColour(PuzzlePieceColor color, int size = 1)
		{
			_pieceColor = color;

			var sizeType = GetSizeTypeForSize(size);
			// The sprite set is chosen by colour, the display type and the size bucket, and frame
			// 0 is shown at once.
			Sprites = ResourceLocator.GetSpriteCollectionContainer(color, DisplayType, sizeType);
			SpriteIndexToShow = 0;
			UpdateSprite();
		}

		public override void Reset()
		{
			base.Reset();

			MyAnimation.Stop();
			MySpriteRenderer.enabled = true;

			_spriteAnimationQueue.Clear();
			_actionQueue.Clear();
			_isAnimatingSprites = false;
			IsAnimatingTweens = false;
			IsAnimatingParticles = false;
			_currentSpriteIndex = 0;
			SpriteIndexToShow = 0;
			UpdateSprite();
		}

		protected virtual void UpdateSprite()
		{
			if (Sprites != null)
			{
				// The rounded index is clamped into the sprite set; with 4 sprites, an index of
				// 7.3 shows frame 3.
				_currentSpriteIndex = Mathf.Clamp(Mathf.RoundToInt(SpriteIndexToShow), 0, Sprites.Length - 1);
				MySpriteRenderer.sprite = Sprites[_currentSpriteIndex];
			}
		}

		/// <summary>
		/// Needs to be called after the base size of the GO has been set
		/// </summary>
		protected void KeepScale(float desiredScale, float jellyVisualSize)
		{
			// Min(1, …) means this only ever shrinks: desired 0.8 with visual size 1.6 gives 0.5,
			// while desired 2 with visual size 1 stays at 1.
			float scaleUpFactor = Mathf.Min(1, desiredScale / jellyVisualSize);
			CachedTransform.localScale = new Vector3(scaleUpFactor, scaleUpFactor, 1);
		}
	}
}
