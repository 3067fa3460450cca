/*
 * Makes a piece ignore explosions until it is collected or merged. Collection and both merge paths
 * go through CallbackToDisplays, which makes the piece hittable. It then sends an OnGettingMerged
 * callback aimed at the transform of the collect-modifier objective, or with a null target when
 * none is found.
 */
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
	public class NonDestroyableModifier : BasicModifier
	{
		bool _hitable;
		bool _collected = false;

		public NonDestroyableModifier()
		{
			Type = ModifierType.NonDestroyable;
		}

		public override void Reset()
		{
			_hitable = false;
			_collected = false;
			base.Reset();
		}

		public override void Configure(ModifierConfig config)
		{
			base.Configure(config);
			SetDestroyable(false);
		}

		public override bool IsAffectedByExplosions()
		{
			return _hitable;
		}

		public override void GetCollected(CollectionReason collectionReason)
		{
			CallbackToDisplays();
		}

		public override void PrepareForMerge()
		{
			CallbackToDisplays();
		}

		public override void GetMergedInto(Transform destination, int orderInMerge)
		{
			CallbackToDisplays();
		}

		void CallbackToDisplays()
		{
			// This guard stops repeated collection or merge calls from sending a second callback;
			// Reset clears it.
			if (_collected) return;

			_collected = true;

			var target = ServiceLocator.Get<IObjectivesService>().ObjectiveLocatorHelper.TryGetObjectiveTransform(
				ObjectiveConfigType.CollectModifier, TypeAsString()
			);
			
			// The piece becomes hittable before the callback is sent, so listeners already see it
			// as affected by explosions.
			SetDestroyable(true);

			if (target.HasValue)
			{
				Callback(CallbackType.OnGettingMerged, target.Value, 10);
			}
			else
			{
				Callback(CallbackType.OnGettingMerged, (Transform)null, 0);
			}
		}

		public virtual void SetDestroyable(bool state)
		{
			_hitable = state;
		}
	}
}
