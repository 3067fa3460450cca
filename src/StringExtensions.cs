/*
 * Adds Truncate, which cuts a string to at most the given length.
 */
using UnityEngine;

 //-------------------------------------------------------
 public static class StringExtensions {

	public static string Truncate(this string original, int length) {
		return original.Length > length ? original.Substring(0,length) : original;
	}
}
