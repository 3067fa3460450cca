// Substance utility library stand-in: EnumUtils, enum values with their names.
using System;
using System.Collections.Generic;

namespace Substance
{
	public static class EnumUtils
	{
		public static Dictionary<T, string> EnumStringsAsDictionary<T>() where T : struct, Enum
		{
			var result = new Dictionary<T, string>();
			foreach (T value in Enum.GetValues(typeof(T)))
			{
				result[value] = value.ToString();
			}
			return result;
		}
	}
}
