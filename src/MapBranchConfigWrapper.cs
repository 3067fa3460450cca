/*
 * Wraps one MapBranchConfig in a ScriptableObject for Unity serialization.
 */
namespace DorlaRia
{
    using System;
    using UnityEngine;

    [Serializable]
    public class MapBranchConfigWrapper : ScriptableObject
    {
        public MapBranchConfig config;
    }
}
