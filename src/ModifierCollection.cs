/*
 * Holds a piece's modifiers in insertion order alongside a set of the modifier types present, so
 * type checks avoid scanning the list. Add, Clear and RemoveAll keep that set in step with the
 * list, while the query and callback methods walk the list in order. Configure and GetModifier
 * both locate the first modifier of a given type, then either reconfigure it in place or wrap it
 * in an Option.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace DorlaRia
{

	/// <summary>
	/// ModifierCollection stores gameplay modifiers attached to a PuzzlePiece, using a pre allocated list
	/// </summary>
	public class ModifierCollection
	{
		/// <summary>
		/// PREDICTED_MAX_MODIFIERS is the initial capacity of the modifier list.
		/// </summary>
		public const int PREDICTED_MAX_MODIFIERS = 5;

		/// <summary>
		/// Returns the live list itself, so changes made through it do not update the type set.
		/// </summary>
		public List<IModifier> All
		{
			get
			{
				return _modifiers;
			}
		}

		private static Action<IModifier> bcx;

		private HashSet<ModifierType> _modifierTypesOwned = new HashSet<ModifierType>();
		readonly private List<IModifier> _modifiers = new List<IModifier>(PREDICTED_MAX_MODIFIERS);

		public bool TestForAny(Func<IModifier, Boolean> predicate)
		{
			foreach (var mod in _modifiers)
			{
				if (predicate(mod))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An empty collection yields true here, while TestForAny yields false.
		/// </summary>
		public bool TestForAll(Func<IModifier, Boolean> predicate)
		{
			foreach (var mod in _modifiers)
			{
				if (!predicate(mod))
				{
					return false;
				}
			}

			return true;
		}

		public void CallOnEachIf(Func<IModifier, Boolean> predicate, Action<IModifier> action)
		{
			foreach (var mod in _modifiers)
			{
				if (predicate(mod))
				{
					action(mod);
				}
			}
		}

		public void CallOnEach(Action<IModifier> action)
		{
			foreach (var mod in _modifiers)
			{
				action(mod);
			}
		}

		public void CallOnFirst(Func<IModifier, Boolean> predicate, Action<IModifier> action)
		{
			IModifier firstOne = null;

			foreach (var mod in _modifiers)
			{
				if (predicate(mod))
				{
					firstOne = mod;
					break;
				}
			}

			if (firstOne != null)
			{
				action(firstOne);
			}
		}

		public void Add(IModifier modifier)
		{
			_modifiers.Add(modifier);
			// A type added twice is stored once in the set, which is why removal cannot simply
			// delete types from it.
			_modifierTypesOwned.Add(modifier.Type);
		}

		public void Clear()
		{
			_modifiers.Clear();
			_modifierTypesOwned.Clear();
		}

		/// <summary>
		/// Resets all modifiers to their initial resting state and empties the collection
		/// </summary>
		public void Reset()
		{
			this._modifiers.ForEach(mod => mod.Reset());
			Clear();
		}

		public void RemoveAll(Predicate<IModifier> predicate)
		{
			int previousCount = _modifiers.Count;
			_modifiers.RemoveAll(predicate);

			// The set is rebuilt from the remaining modifiers only when something was removed; for
			// example, removing one of two modifiers of the same type must leave that type
			// present.
			if (previousCount != _modifiers.Count)
			{
				_modifierTypesOwned.Clear();
				foreach (var mod in _modifiers)
				{
					_modifierTypesOwned.Add(mod.Type);
				}
			}
		}

		/// <summary>
		/// Reuses the first existing modifier of the config's type, resetting it before the new
		/// config is applied.
		/// </summary>
		public IModifier Configure(ModifierConfig config)
		{
			var mod = FindModifier(config.Type);
			mod.Reset();
			mod.Configure(config);
			return mod;
		}

		public bool HasAny(params ModifierType[] types)
		{
			for (int i = 0; i < types.Length; i++)
			{
				if (_modifierTypesOwned.Contains(types[i]))
				{
					return true;
				}
			}

			return false;
		}

		private IModifier FindModifier(ModifierType type)
		{
			foreach (var mod in _modifiers)
			{
				if (mod.Type == type)
				{
					return mod;
				}
			}

			return null;
		}

		public Option<IModifier> GetModifier(ModifierType type)
		{
			// The set check lets an absent type return None without scanning the list.
			if (!HasAny(type))
			{
				return Option.None;
			}

			var modifier =FindModifier(type);
			return modifier != null ? Option.Create(modifier) : Option.None;
		}
	}

}
