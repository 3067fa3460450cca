using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Miscellaneous utility methods.
    /// </summary>
    public static class MiscUtils
    {
        private static int _nextUniqueID;
        public static int UIDLimit = 20000;

        /// <summary>
        /// Return a unique ID from 1 to UIDLimit
        /// </summary>
        public static int GetNextUID()
        {
            // The counter runs 1..UIDLimit and then wraps back to 1. IDs are therefore unique only
            // across the last UIDLimit calls.
            _nextUniqueID = (_nextUniqueID % UIDLimit) + 1;
            return _nextUniqueID;
        }
    }
}
