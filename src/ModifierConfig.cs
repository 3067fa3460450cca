/*
 * Base settings shared by the modifier configs: a type, a display name, and a TypeLocked flag that
 * hides the type in the inspector.
 */
using System;
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
	public class ModifierConfig
	{
		[InspectorHideIf("TypeLocked")]
		public ModifierType Type;
		/// <summary>
		/// Not serialized, so subclass constructors must set it again each time an object is built.
		/// </summary>
		[NonSerialized, HideInInspector]
		public bool TypeLocked;
		public string DisplayName;

		public ModifierConfig()
		{
		}

		public ModifierConfig(ModifierType type)
		{
			Type = type;
		}

		public ModifierConfig(ModifierConfig other)
		{
			Type = other.Type;
			TypeLocked = other.TypeLocked;
			DisplayName = other.DisplayName;
		}
	}
}
