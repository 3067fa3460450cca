/*
 * Static shortcut that forwards key formatting and number formatting to the Localization class's
 * static helpers.
 */
using PathologicalGames;
using UnityEngine;


namespace DorlaRia
{
    public static class L
    {
        public static string Format(string key, params object[] parameters)
        {
            return Localization.Format(key, parameters);
        }

        public static string FormatNumber(int number)
        {
            return Localization.FormatNumber(number);
        }
    }
}
