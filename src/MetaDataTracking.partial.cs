/*
 * Immutable record of four strings: id, type, state and action, each set once in the constructor.
 */
using System;

namespace DorlaRia
{
    public class MetaStateTrackingData
    {
        public readonly string Id;

        public readonly string Type;

        public readonly string State;

        public readonly string Action;

        public MetaStateTrackingData(string id, string type, string state, string action)
        {
            Id = id;
            Type = type;
            State = state;
            Action = action;
        }
    }
}
