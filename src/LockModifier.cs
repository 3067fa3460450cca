/*
 * Only sets the Lock type; its behavior comes from NonDestroyableModifier.
 */
using System;

namespace DorlaRia
{
	public class LockModifier : NonDestroyableModifier
	{
		public LockModifier ()
		{
			Type = ModifierType.Lock;
		}
	}
}
