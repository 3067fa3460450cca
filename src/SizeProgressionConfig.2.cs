using System;

namespace DorlaRia {

    /// <summary>
    /// Serialized settings naming a size weight profile and the equation that shifts it over a
    /// level.
    /// </summary>
    [Serializable]
    public class SizeProgressionConfig {
        public string SizeWeightsProfile;
        public SizeEquationType SizeEquationType;
        /// <summary>
        /// An equation might have a specific amplitude whose effect on the distribution depends on the equation
        /// </summary>
        public float SizeEquationAmplitude;
    }

}
