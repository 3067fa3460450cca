// Substance utility library stand-in: its immutable collections, handed on to System.Collections.Immutable (NuGet).
// The game imports Substance.Collections.Immutable (Option.cs, UIBlockerPopupRoot.cs) and calls nothing from it yet.
using System.Collections.Generic;

namespace Substance.Collections.Immutable
{
	public static class ImmutableList
	{
		public static System.Collections.Immutable.ImmutableList<T> Create<T>(IEnumerable<T> items)
		{
			return System.Collections.Immutable.ImmutableList.CreateRange(items);
		}
	}
}
