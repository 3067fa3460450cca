using System;

namespace DorlaRia
{
    /// <summary>
    /// One objective of a level definition (JSON). Param names what is counted (a piece type,
    /// colour, modifier or brush name, as the objective's CompareTo takes it); Amount is the
    /// target.
    /// </summary>
    [Serializable]
    public class ObjectiveConfig
    {
        public ObjectiveConfigType Type;
        public string Param;
        public int Amount;
    }
}
