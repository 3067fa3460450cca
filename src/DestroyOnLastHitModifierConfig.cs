/*
 * Configs for pieces that break on their last hit: they reuse the blocker's hitpoint fields with
 * one hitpoint by default, and the bad jelly variant only changes type and display name.
 */
using System;
using FullInspector;

namespace DorlaRia
{
	public class DestroyOnLastHitModifierConfig : BlockerModifierConfig
	{
		public bool Indestructible;

		public DestroyOnLastHitModifierConfig()
		{
			// Overrides the Blocker type set by the base constructor, which runs before this body.
			Type = ModifierType.DestroyOnLastHit;

			TypeLocked = true;
			MaxHitpoints = 1;
			Hitpoints = MaxHitpoints;
			Indestructible = false;
			DisplayName = "";
		}
	}

	public class BadJellyModifierConfig : DestroyOnLastHitModifierConfig
	{
		public BadJellyModifierConfig()
		{
			Type = ModifierType.BadJelly;
			DisplayName = "BadJellyDisplay";
		}
	}
}
