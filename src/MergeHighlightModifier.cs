using UnityEngine;
using PathologicalGames;

/* 
 * MergeHighlightModifier.cs
 * 
 * A modifier used to display a colored circle around the relevant jellies when holding one of the display jellies.
 */ 

namespace DorlaRia
{
	/// <summary>
	/// Shows a halo covering merge range around jellies that could merge, when the merge hint
	/// setting is on.
	/// </summary>
	public class MergeHighlightModifier : BasicModifier
	{
		public const float SPEED = 10.0f;
		// Collider for default size jelly (size == 1) = 0.375
		public const float DEFAULT_COLLIDER_RADIUS = 0.375f;

		bool _highlighted = false;
		GameObject _highlightGameObject;
		SpriteRenderer _highlightSpriteRenderer;
		float _scaleRatio;

		public MergeHighlightModifier()
		{
			Type = ModifierType.MergeHighlight;
		}

		public bool MatchHaloEnabled
		{
			get
			{
				return ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_MERGE_HINT);
			}
		}

		public override bool IsLostOnMerge ()
		{
			return false;
		}
			
		/// <summary>
		/// Spawns the highlight and scale it correctly.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			Transform highlightTransform = PoolManager.Pools["Particles"].Spawn(VFXConfig.VFX_MERGE_HIGHLIGHT, gameObject.transform);
			highlightTransform.transform.localPosition = Vector3.zero;
			highlightTransform.transform.localScale = Vector3.one;

			_highlightGameObject = highlightTransform.gameObject;
			_highlightSpriteRenderer = highlightTransform.GetComponent<SpriteRenderer>();
			_highlightSpriteRenderer.enabled = false;
		}
		
		protected void Update()
		{
			if (_highlighted)
			{
			    // Using Lerp here made it flicker constantly, maybe because Update() changes the scale, triggering
			    // a new update before the frame has finished.
			    var endScale = _scaleRatio * Vector3.one;
		        _highlightGameObject.transform.localScale = endScale;
			}
		}
		
		/// <summary>
		/// The setting is read on each call. When it is off, the renderer stays disabled even while
		/// _highlighted is true.
		/// </summary>
		public override void Highlight(bool highlighted)
		{
			_highlighted = highlighted;
			if (_highlighted && MatchHaloEnabled)
			{
				_highlightGameObject.transform.localScale = Vector3.one;
				_highlightSpriteRenderer.enabled = _highlighted;
                _highlightSpriteRenderer.sortingLayerID = !PPiece.IsActiveInTutorial ? SortingLayer.NameToID("BehindJelly") : SortingLayer.NameToID("TutorialVFX");

				float diameter = (PPiece.Radius + PPiece.MergeRange) * 2;
				// Example: radius 0.375, merge range 0.5 and scale 1 give 1.75.
				_scaleRatio = diameter / transform.localScale.x;
			}
			else
			{
				_highlightSpriteRenderer.enabled = false;
			}
		}
	}
}
