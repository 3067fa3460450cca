/*
 * Only sets the Key type; its behavior comes from NonDestroyableModifier.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
	public class KeyModifier : NonDestroyableModifier
	{
		public KeyModifier ()
		{
			Type = ModifierType.Key;
		}
	}
}
