using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// An in-level tutorial (JSON): its steps in the order they are shown.
    /// </summary>
    [Serializable]
    public class TutorialConfig
    {
        public string Name;
        public List<TutorialStep> Steps = new List<TutorialStep>();
    }
}
