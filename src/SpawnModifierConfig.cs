using System.Collections.Generic;
using FullInspector;

namespace DorlaRia
{
	/// <summary>
	/// When UseExplicitPositions is false, every spawned piece starts at the spawner's position,
	/// and the positions saved in the list are overwritten.
	/// </summary>
	public class SpawnModifierConfig : ModifierConfig
	{
		public bool UseExplicitPositions;

		// hide add button because list size is in the editor and the ADD button can be found twice
		[InspectorCollectionRotorzFlags(HideAddButton = true)]
		public List<PuzzlePieceConfig> PuzzlePieceConfigs;

		public SpawnModifierConfig() : base(ModifierType.Spawn)
		{
			TypeLocked = true;
			DisplayName = null;
			UseExplicitPositions = false;
		}
	}
}
