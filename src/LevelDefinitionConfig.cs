/*
 * Serializable definition of one level: its identifiers and display strings, asset names for
 * background, boundary and obstacles, the drop setup and the objectives.
 */
using System;
using FullInspector;


namespace DorlaRia
{
    [Serializable]
    public class LevelDefinitionConfig
    {
        public string TrackingId = "not_set";
        public string LevelName;
        public int LevelNumber;
        public string Description;
        public string TutorialName;
        public string Background;
        public string LevelBoundary;
        public string Obstacles;

        [InspectorCategory("Regular")]
        public DropsDefinitionConfig DropsDefinitionConfig;
        public ObjectiveConfig[] Objectives;
    }
}
