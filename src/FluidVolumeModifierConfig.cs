/*
 * Settings for a fluid-volume modifier; the type is locked, density defaults to 10 and the display
 * is WaterDisplay.
 */
using System.Collections.Generic;
using FullInspector;

namespace DorlaRia
{
	public class FluidVolumeModifierConfig : ModifierConfig
	{
		public float Density;
		public float Level;
		public List<Vec2> PolygonShape;

		public FluidVolumeModifierConfig() : base(ModifierType.FluidVolume)
		{
			TypeLocked = true;
			Density = 10;
			DisplayName = "WaterDisplay";
		}
	}
}
