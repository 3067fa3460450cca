/*
 * Marks a piece for tutorials by reading which steps it belongs to, whether it may be collected
 * during a step, and whether it must be merged in a given step. Once collected it is inactive in
 * every step, and it is never lost on merge.
 */
using System.Collections.Generic;
namespace DorlaRia
{
	public class TutorialModifier : BasicModifier
	{
		public int ID;
		public HashSet<int> InTutorialSteps;
		bool _isCollectable;
		bool _isCollected;
		bool _mustMerge;
		int _mustMergeInStep;

		public TutorialModifier()
		{
			Type = ModifierType.Tutorial;
		}

		public override void Configure(ModifierConfig config)
		{
			base.Configure(config);
			var tutorialConfig = config as TutorialModifierConfig;

			if (tutorialConfig != null)
			{
				InTutorialSteps = new HashSet<int>();

				if (tutorialConfig.InTutorialSteps != null)
				{
					foreach (var tutorialStep in tutorialConfig.InTutorialSteps)
					{
						InTutorialSteps.Add(tutorialStep);
					}
				}

				_isCollectable = tutorialConfig.IsCollectable;

				_mustMerge = tutorialConfig.MustMerge;
				_mustMergeInStep = tutorialConfig.MustMergeInStep;
				ID = tutorialConfig.ID;
			}
			// Cleared for any config, even one of another type, while the step data is only
			// replaced for a tutorial config.
			_isCollected = false;
		}

		public override bool IsLostOnMerge()
		{
			return false;
		}

		public override void GetCollected(CollectionReason collectionReason)
		{
			base.GetCollected(collectionReason);
			_isCollected = true;
		}

		public bool IsActiveInStep(int step)
		{
			return !_isCollected && InTutorialSteps.Contains(step);
		}

		public bool MustMergeInStep(int step)
		{
			return _mustMerge && _mustMergeInStep == step;
		}

		public override bool IsCollectable()
		{
			ITutorialService tutorialService = ServiceLocator.Get<ITutorialService>();
			if (tutorialService == null)
				return true;
			// The piece is collectable when no tutorial service exists, when no step is running,
			// or when its config allows collection during steps.
			return !tutorialService.CurrentTutorialStep ().HasValue
			            || _isCollectable;
		}
	}
}
