/*
 * Shows a ring sprite around a piece while it is held. Awake spawns the ring as a pooled child of
 * the piece and hides it. Hold shows or hides the ring, resets its scale to one and works out a
 * target scale from the pop radius. While the ring is shown, Update eases it toward that target
 * each frame, so it grows out from the piece.
 */
using UnityEngine;
using PathologicalGames;

/* 
 * HoldHighlightModifier.cs
 * 
 * A modifier used to display a colored circle around the relevant display 
 * jelly when holding that jelly.
 */ 

namespace DorlaRia
{
	public class HoldHighlightModifier : BasicModifier
	{
		public const float SPEED = 10.0f;
		// Collider for default size jelly (size == 1) = 0.375
		public const float DEFAULT_COLLIDER_RADIUS = 0.375f;

		bool _highlighted = false;
		GameObject _highlightGameObject;
		SpriteRenderer _highlightSpriteRenderer;
		float _scaleRatio;

		public HoldHighlightModifier()
		{
			Type = ModifierType.HoldHighlight;
		}

		/// <summary>
		/// The highlight stays on the piece when it merges.
		/// </summary>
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

			var highlightTransform = PoolManager.Pools["Particles"].Spawn(VFXConfig.VFX_HOLD_HIGHLIGHT, gameObject.transform);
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
			    var endScale = _scaleRatio * Vector3.one;
			    // The blend factor is 10 × deltaTime, so at 60 fps each frame covers about a sixth
			    // of the remaining gap.
			    _highlightGameObject.transform.localScale = Vector3.Lerp(_highlightGameObject.transform.localScale, endScale, HoldHighlightModifier.SPEED * Time.deltaTime);
			}
		}

	    protected override void OnDrawGizmos()
		{
			if (_highlighted)
			{
				Gizmos.color = Color.cyan;
				Gizmos.DrawWireSphere(transform.position, PPiece.GetPopRadius());
			}
		}
		
		public override void Hold(bool held)
		{
			_highlighted = held;
			// Starting again from scale one makes the ring grow out each time the piece is picked
			// up.
			_highlightGameObject.transform.localScale = Vector3.one;
			_highlightSpriteRenderer.enabled = _highlighted;
            _highlightSpriteRenderer.sortingLayerID = !PPiece.IsActiveInTutorial ? SortingLayer.NameToID("VFX") : SortingLayer.NameToID("TutorialVFX");
			
			float diameter = PPiece.GetPopRadius() * 2;
			// The ring is a child of the piece, so the piece's scale is divided out. Example: pop
			// radius 1 gives diameter 2 and 2.5 after × 1.25, and a piece scale of 2 gives a ratio
			// of 1.25.
			_scaleRatio = (diameter * 1.25f) / transform.localScale.x;
		}
	}
}
