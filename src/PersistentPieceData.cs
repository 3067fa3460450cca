/*
 * Serializable record of one piece's type, brush name and color, with lookups that turn the type
 * and color enums into their string forms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace DorlaRia
{
	/// <summary>
	/// Holds data pertinent to restoring one piece across app deaths
	/// </summary>
	public class PersistentPieceData
	{
		/// <summary>
		/// These tables are shared by all instances and filled on the first constructor call.
		/// </summary>
		static Dictionary<PuzzlePieceType, string> _typeAsString;
		static Dictionary<PuzzlePieceColor, string> _colorAsString;


		[JsonProperty] public readonly PuzzlePieceType  Type;
		[JsonProperty] public readonly string BrushName;

		public PuzzlePieceColor Color;

		public PersistentPieceData()
		{
			if (_typeAsString == null)
			{
				_typeAsString = EnumUtils.EnumStringsAsDictionary<PuzzlePieceType>();
			}

			if (_colorAsString == null)
			{
				_colorAsString = EnumUtils.EnumStringsAsDictionary<PuzzlePieceColor>();
			}
		}

		/// <summary>
		/// Chains to the parameterless constructor so the lookup tables exist before either string
		/// method runs.
		/// </summary>
		public PersistentPieceData(PuzzlePieceType type, string name, PuzzlePieceColor color) : this()
		{
			Type = type;
			BrushName = name;
			Color = color;
		}

		public string TypeAsString()
		{
			string s;

			if (_typeAsString.TryGetValue(Type, out s))
			{
				return s;
			}

			Debug.LogError("PersistentPieceData: Unknown type: " + Type.ToString());
			// An unknown value logs an error and returns an empty string instead of throwing.
			return String.Empty;
		}

		public string ColorAsString()
		{
			string s;

			if (_colorAsString.TryGetValue(Color, out s))
			{
				return s;
			}

			Debug.LogError("PersistentPieceData: Unknown color: " + Color.ToString());
			return String.Empty;
		}

		public bool CanChangeColor
		{
			get
			{
				// A piece whose brush name is null or empty may change color.
				return string.IsNullOrEmpty(BrushName);
			}
		}
	}

}
