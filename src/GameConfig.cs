/*
 * Plain settings object for the core puzzle rules, timings, tutorials and notifications. Each
 * field gets its default from its initializer, so when Newtonsoft.Json deserializes a source that
 * omits a field, the field keeps that default.
 */
using Newtonsoft.Json;

using Alsanor.Coroutines;

namespace DorlaRia {
    public class GameConfig {
        public bool StickyTouch = true;
        public float MaxStickyDistanceFactor = 0.8f;
        public float MaxNeighbourDistanceFromEdge = 0.2f;
        public float ActionDelay = 0.1f;
        public int MinPopSize = 4;
        public float ExplosionRadiusFactor = 1f;
        public bool ResolvePopsWithFrozenJellies = true;
        public float HitDelay = 0.08f;
        public float FatPopDelay = 0.2f;
        public bool RevokeControlWhileActionsPlayOut = true;
        public bool Log;

        public bool SuspendPhysicsForMerge;
        public bool MergeIntoFront = false;

        public int ChainReactionTargetCount = 3;
        public bool HasMoveCancel = true;
        public float CancelDistance = 150;
        public bool CancelOnHUD = false;
        public int BatchSize = 2;
        public float CascadeDelayInSeconds = 1f;
        public int MaxCascadeSteps = 10;
        public bool DimAllWhenNoneTouched = false;
        /// <summary>
        /// Starts with one empty tip rather than an empty array, so the array holds at least one
        /// element by default.
        /// </summary>
        public string[] LoadingTips = new string[] { string.Empty };
        public float MatchResolverInterval = 4f;
        /// <summary>
        /// The two stuck tutorial values have no initializer and stay 0 unless set.
        /// </summary>
        public int MatchThreeStuckTutorial;
        public int PopStuckTutorial;
        public string MergePrediction = "silhouetteParticles";
        public int FatChurnPrevDropSize = 5;
        public int SmallChurnPrevDropCount = 5;
        public float FactoryNotificationInHours = 0.0f;
        public float LivesNotificationInHours = 0.0f;
        public float RetentionOneNotificationInHours = 0.0f;
        public float RetentionTwoNotificationInHours = 0.0f;
        /// <summary>
        /// The two client version strings have no default and are null unless set.
        /// </summary>
        public string LatestClientVersion;
        public string MinClientVersion; 
    }   
}
