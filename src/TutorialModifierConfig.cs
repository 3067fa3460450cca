/*
 * Tutorial modifier settings; both constructors lock the type, clear the display name and allow
 * collection by default, and the second also sets the ID.
 */
using System;

namespace DorlaRia
{
	[Serializable]
	public class TutorialModifierConfig : ModifierConfig
	{
		public bool IsCollectable;
		public int[] InTutorialSteps;
		public int ID;
		public bool MustMerge;
		public int MustMergeInStep;

		public TutorialModifierConfig() : base(ModifierType.Tutorial)
		{
			TypeLocked = true;
			DisplayName = null;
			IsCollectable = true;
		}

		public TutorialModifierConfig(int id) : base(ModifierType.Tutorial)
		{
			TypeLocked = true;
			DisplayName = null;
			IsCollectable = true;
			ID = id;
		}
	}
}
