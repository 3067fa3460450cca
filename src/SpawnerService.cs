/*
 * Turns a level's drop configuration into spawn decisions. Configure loads size, cascade-size and
 * color progressions, step-keyed defined drops, conditional drop rules and churn-prevention
 * settings; the TryGet methods then build arrays of jelly configs on demand from PieceMonitor's
 * living-piece counts. Restock fills up to the fill minimum, and drip tops up toward the fill
 * maximum in batches. Conditional and churn-prevention drops roll a random number against a
 * probability that their rule set derives from board counts. Configure must run before restock,
 * drip or size lookups, and EndLevel and Cleanup drop the level state again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaRia
{
    public class SpawnerService : AbstractService, ISpawnerService
    {
        /// <summary>
        /// Null until Configure runs and again after EndLevel or Cleanup; restock, drip and the
        /// fill properties assert on it.
        /// </summary>
        private FillMethodConfig _fillMethodConfig;
        /// <summary>
        /// Null before Configure; TryGetDefinedDropForStep treats that as having no defined drop.
        /// </summary>
        private Dictionary<int, DefinedDropConfig> _definedDropByStep;
        private ColorProgressionProfile _colorProgression;
        private SizeProgression _sizeProgression;
        private SizeProgression _cascadeSizeProgression;
        /// <summary>
        /// Empty when the config lists no conditional drops, and null when any of their profiles
        /// failed to load.
        /// </summary>
        private ConditionalDrops[] _conditionalDrops;
        private ChurnPreventionMode _churnPreventionMode;
        private ConditionalDrops _churnPreventionDrop;
        private ChurnGroup _currentChurnGroup;
        /// <summary>
        /// Set from GameConfig with a floor of 4, or 5 when no GameConfig is available; the same
        /// holds for the small drop count below.
        /// </summary>
        private int _fatChurnPrevDropSize;
        private int _smallChurnPrevDropCount;
        private string _levelName;

        // call this when using a special game mode that should not increase size
        public bool IgnoreSizeProgression
        {
            // While true, every random size is 1. EndLevel resets it to false, but Cleanup leaves
            // it.
            get;set;
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Unlike EndLevel, leaves the level name, churn state and IgnoreSizeProgression as they
        /// are.
        /// </summary>
        public override void Cleanup(bool triggeredManually)
        {
            ClearDelegates();
            
            _fillMethodConfig = null;
            _definedDropByStep = null;
            _colorProgression = null;
            _sizeProgression = null;
            _cascadeSizeProgression = null;
            _conditionalDrops = null;
        }

        private void ClearDelegates()
        {
        }

        private void ValidateConfig(DropsDefinitionConfig levelConfigObject)
        {
        }

        public void EndLevel()
        {
            // clear fillMethod config to automatically prevent refills
            _levelName = null;
            _fillMethodConfig = null;
            _definedDropByStep = null;
            _colorProgression = null;
            _sizeProgression = null;
            _cascadeSizeProgression = null;
            _conditionalDrops = null;

            IgnoreSizeProgression = false;
        }

        /// <summary>
        /// Configures the refill progression based on the DropsDefinitionConfig of the LevelConfig
        /// </summary>
        /// <param name="levelConfig"></param>
        /// <param name="totalSteps"></param>
        public void Configure(LevelConfig levelConfig, int totalSteps, int maxCascadeSteps, int maxJellySize, ChurnGroup churnGroup = ChurnGroup.None)
        {
            // Only this overload records the level name used in assertion messages; calling the
            // other overload directly keeps the previous name.
            _levelName = levelConfig.LevelName;
            DropsDefinitionConfig dropsDefinition = levelConfig.DropsDefinitionConfig;
            Configure(dropsDefinition, totalSteps, maxCascadeSteps, maxJellySize, churnGroup);
        }

        /// <summary>
        /// Steps run in this order, and the size and color loaders throw ConfigException on a
        /// missing profile. A failure therefore leaves fields from this call before the failing
        /// step and fields from the previous configuration after it. Churn setup comes last and
        /// only logs warnings.
        /// </summary>
        public void Configure(DropsDefinitionConfig dropsDefinitionConfig, int totalSteps, int maxCascadeSteps, int maxJellySize, ChurnGroup churnGroup = ChurnGroup.None)
        {
            ValidateConfig(dropsDefinitionConfig);
            _fillMethodConfig = dropsDefinitionConfig.FillMethodConfig;

            SetupDefinedDrops(dropsDefinitionConfig);

            SizeProgressionConfig sizeProgressionConfig = dropsDefinitionConfig.SizeProgressionConfig;

            // Level steps and cascade steps get separate progressions, each scaled to its own step
            // count, but both share the same maximum jelly size.
            _sizeProgression = LoadSizeProgression(sizeProgressionConfig, totalSteps, maxJellySize);

            // same for cascades
            SizeProgressionConfig cascadesSizeProgressionConfig = dropsDefinitionConfig.CascadesSizeProgressionConfig;
            _cascadeSizeProgression = LoadSizeProgression(cascadesSizeProgressionConfig, maxCascadeSteps, maxJellySize);

            LoadConditionalProfiles(dropsDefinitionConfig.ConditionalDropsConfigs);

            LoadColorProgression(dropsDefinitionConfig.ColorProgressionConfig, totalSteps);

            SetupChurnPreventionDrops(dropsDefinitionConfig.ChurnPreventionMode, churnGroup);
        }

        /// <summary>
        /// Entries for the same step merge into one. For example, step 3 with [A] and [B, C]
        /// becomes [A, B, C]. The merged entry is a new object, so the source config is left as it is.
        /// </summary>
        private void SetupDefinedDrops(DropsDefinitionConfig config)
        {
            _definedDropByStep = new Dictionary<int, DefinedDropConfig>();

            if (config.DefinedDrops != null)
            {
                foreach (DefinedDropConfig drop in config.DefinedDrops)
                {
                    // did we already add a defined drop entry for this step? concat entry
                    if (_definedDropByStep.ContainsKey(drop.step))
                    {
                        DefinedDropConfig existingDefinedDrop = _definedDropByStep[drop.step];
                        _definedDropByStep[drop.step] = new DefinedDropConfig { step = drop.step, DefinedDrops = existingDefinedDrop.DefinedDrops.Concat(drop.DefinedDrops).ToArray() };
                    }
                    else
                    {
                        _definedDropByStep.Add(drop.step, drop);
                    }
                }
            }
        }

        private bool UseBundles()
        {
            return true;
        }

        /// <summary>
        /// Loads the SizeProgression for a certain amount
        /// </summary>
        /// <param name="config"></param>
        /// <param name="totalSteps"></param>
        /// <returns></returns>
        private SizeProgression LoadSizeProgression(SizeProgressionConfig config, int totalSteps, int maxJellySize)
        {
            SizeWeightConfig weights;
            string error = string.Empty;

            if (UseBundles())
            {
                // The loader signals failure by leaving weights null, and its error text becomes
                // the exception message.
                error = LoadUtil.TryLoadSizeProgressionProfile(config.SizeWeightsProfile, out weights);
            }
            else
            {
                weights = EditorLoadUtil.LoadSizeProgressionConfig(config.SizeWeightsProfile);
            }

            SizeProgression progression = new SizeProgression();

            if (weights == null)
            {
                throw new ConfigException(error);
            }

            ISizeEquation equation = EquationFactory.CreateEquationForType(config.SizeEquationType, config.SizeEquationAmplitude);
            progression.Configure(weights, totalSteps, maxJellySize, equation);

            return progression;
        }

        private void LoadColorProgression(ColorProgressionConfig config, int totalSteps)
        {
            ColorProgressionProfile profile;
            string error = string.Empty;

            if (UseBundles())
            {
                error = LoadUtil.TryLoadColorProgressionProfile(config.ColorProgressionProfile, out profile);
            }
            else
            {
                profile = EditorLoadUtil.LoadColorProgressionProfile(config.ColorProgressionProfile);
            }

            if (profile == null)
            {
                throw new ConfigException(error);
            }

            // Runs on the config before the config is passed to the scaling step, so the scaled
            // profile sees its result.
            config.FillRandomColors();

            _colorProgression = profile.ScaleColorProgressioProfile(config, totalSteps);
        }

        private void SetupChurnPreventionDrops(ChurnPreventionMode churnPreventionMode, ChurnGroup churnGroup)
        {
            // resetting variables
            _churnPreventionMode = churnPreventionMode;
            _currentChurnGroup = churnGroup;

            // Mode and group are stored before this early return, so TryGetChurnPreventionDrop
            // sees None and returns null. The previous rule set and sizes stay in place but go
            // unused.
            if (churnPreventionMode == ChurnPreventionMode.None || churnGroup == ChurnGroup.None)
            {
                return;
            }

            ConditionalProfile profile;
            string error = string.Empty;

            // The churn group alone selects the rule-set profile; the mode only decides the shape
            // of the drop later.
            string dropProfileName = ResourceLocator.GetDropProfileForChurnGroup(churnGroup);

            if (UseBundles())
            {
                error = LoadUtil.TryLoadConditionalProfile(dropProfileName, out profile);
            }
            else
            {
                profile = EditorLoadUtil.LoadConditionalProfile(dropProfileName);
            }

            if (profile == null)
            {
                _churnPreventionMode = ChurnPreventionMode.None;
                JPDebug.LogWarning("SpawnerService", "Couldn't load churn prediction profile for " + churnGroup + "; " + error);
            }

            _churnPreventionDrop = new ConditionalDrops();
            _churnPreventionDrop.RuleSet = profile;

            // Read on every setup, so a changed GameConfig takes effect on the next Configure or
            // override.
            Option<GameConfig> maybeConfig = ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>();

            if (!maybeConfig.HasValue)
            {
                JPDebug.LogWarning("SpawnerService", "No gameConfig found, using fallback values for churn.prev.");

                _fatChurnPrevDropSize = 5;
                _smallChurnPrevDropCount = 5;

                return;
            }

            GameConfig gameConfig = maybeConfig.Value;

            // Example: a configured size of 3 becomes 4, and a size of 7 stays 7.
            _fatChurnPrevDropSize = Mathf.Max(gameConfig.FatChurnPrevDropSize, 4);
            _smallChurnPrevDropCount = Mathf.Max(gameConfig.SmallChurnPrevDropCount, 4);
        }

        private void LoadConditionalProfiles(ConditionalConfig[] config)
        {
            // Starts empty, so a null config array leaves no conditional drops rather than null.
            _conditionalDrops = new ConditionalDrops[0];

            if (config != null)
            {
                _conditionalDrops = new ConditionalDrops[config.Length];

                for (int i = 0; i < config.Length; i++)
                {
                    ConditionalProfile profile;
                    string error = string.Empty;

                    if (UseBundles())
                    {
                        error = LoadUtil.TryLoadConditionalProfile(config[i].ConditionalDropProfile, out profile);
                    }
                    else
                    {
                        profile = EditorLoadUtil.LoadConditionalProfile(config[i].ConditionalDropProfile);
                    }

                    if (profile == null)
                    {
                        // Dropping the whole array also discards the profiles loaded before the
                        // failing one.
                        _conditionalDrops = null; // throw away everything if something about the conditional drops is wrong.
                        JPDebug.LogWarning("SpawnerService", "Cond.Drop load: " + error);
                        break;
                    }

                    ConditionalDrops conditionalDrops = new ConditionalDrops();
                    conditionalDrops.drop = config[i].Drop;
                    conditionalDrops.RuleSet = profile;

                    _conditionalDrops[i] = conditionalDrops;
                }
            }
        }

        /// <summary>
        /// Gets the restock for a branch event
        /// </summary>
        /// <returns></returns>
        public PuzzlePieceConfig[] SpawnCascadeDrop(int levelStep, int cascadeStep)
        {
            return TryGetRestock(levelStep, cascadeStep);
        }

        /// <summary>
        /// Tries to get a random drop for a specific step
        /// </summary>
        /// <param name="step"></param>
        /// <param name="cascadeStep">Default: -1. Anything different results in the lookup being done in the cascadesSizeProgression instead of the regular one</param>
        /// <returns></returns>
        public PuzzlePieceConfig TryGetRandomDropForStep(int levelStep, int cascadeStep = -1)
        {
            // Size comes from the cascade progression at the cascade index when one is given, but
            // color always follows the level step. Example: levelStep 12 with cascadeStep 2 draws
            // size for cascade step 2 and color for step 12.
            int step = (cascadeStep != -1) ? cascadeStep : levelStep;

            return PuzzlePieceConfig.Jelly(
                GetRandomSizeForStep(step, cascadeStep != -1),
                GetRandomColorForStep(levelStep));
        }

        public PuzzlePieceConfig[] TryGetRestock(int levelStep, int cascadeStep = -1)
        {
            JPDebug.Assert(_fillMethodConfig != null, "SpawnerService: _fillMethodConfig not set up. For " + _levelName);

            int pieceCount = MonoSingletons.Get<PieceMonitor>().LivingJellyCount;

            // Returns null, not an empty array, when the board already holds FillMin or more
            // living jellies. Example: FillMin 6 with 4 alive yields 2 drops.
            if (pieceCount >= _fillMethodConfig.FillMin)
            {
                return null;
            }

            int piecesToSpawn = _fillMethodConfig.FillMin - pieceCount;
            PuzzlePieceConfig[] drops = new PuzzlePieceConfig[piecesToSpawn];

            for (int i = 0; i < piecesToSpawn; i++)
            {
                drops[i] = TryGetRandomDropForStep(levelStep, cascadeStep);
            }

            return drops;
        }

        public PuzzlePieceConfig[] TryGetDrip(int step)
        {
            JPDebug.Assert(_fillMethodConfig != null, "SpawnerService: _fillMethodConfig not set up. For " + _levelName);

            int pieceCount = MonoSingletons.Get<PieceMonitor>().LivingJellyCount;

            if (pieceCount >= _fillMethodConfig.FillMax)
            {
                return null;
            }

            // Example: FillMax 10, 3 alive and BatchSize 4 give min(4, 7) = 4 drops; later calls
            // top up the rest.
            int piecesToSpawn = _fillMethodConfig.FillMax - pieceCount;

            // do we need to spawn more than our batch size?
            piecesToSpawn = Mathf.Min(_fillMethodConfig.BatchSize, piecesToSpawn);

            PuzzlePieceConfig[] drops = new PuzzlePieceConfig[piecesToSpawn];

            for (int i = 0; i < piecesToSpawn; i++)
            {
                // Drip always uses the regular size progression, never the cascade one.
                drops[i] = TryGetRandomDropForStep(step);
            }

            return drops;
        }

        public PuzzlePieceConfig[] TryGetConditionalDrop()
        {
            if (_conditionalDrops == null)
            {
                return null;
            }

            PieceMonitor pieceMonitor = MonoSingletons.Get<PieceMonitor>();
            List<PuzzlePieceConfig> drops = new List<PuzzlePieceConfig>();

            foreach (ConditionalDrops conditional in _conditionalDrops)
            {
                // Each rule set gets the on-board count of its own drop and returns a spawn
                // probability, and a roll below that probability adds one copy. A probability of 0
                // never spawns, and entries without a drop are skipped even when the roll passes.
                int dropOnBoardAmount = pieceMonitor.CountDrop(conditional.drop);
                float spawnProbability = conditional.CheckConditions(dropOnBoardAmount);

                if (UnityEngine.Random.Range(0.0f, 1.0f) < spawnProbability && conditional.drop != null)
                {
                    PuzzlePieceConfig drop = conditional.drop.Clone();
                    drops.Add(drop);
                }
            }

            // Returns an empty array when no roll succeeds, but null when the conditional profiles
            // failed to load.
            return drops.ToArray();
        }

        public void OverrideChurnPreventionDrop(ChurnPreventionMode mode)
        {
            // Skips reloading when the requested mode is already active under the Normal group.
            // Mode None stores the predicted group, but SetupChurnPreventionDrops returns early
            // for None, so churn drops stay off. Any other mode forces the Normal group and
            // reloads its profile.
            if (mode == _churnPreventionMode && _currentChurnGroup == ChurnGroup.Normal)
            {
                return;
            }

            ChurnGroup currentChurnGroup;

            if (mode == ChurnPreventionMode.None)
            {
                currentChurnGroup = ServiceLocator.Get<IChurnPredictionService>().GetCurrentChurnGroup();
            }
            else
            {
                currentChurnGroup = ChurnGroup.Normal;
            }

            SetupChurnPreventionDrops(mode, currentChurnGroup);
        }

        public PuzzlePieceConfig[] TryGetChurnPreventionDrop(int step)
        {
            if (_churnPreventionMode == ChurnPreventionMode.None || _churnPreventionDrop == null || _currentChurnGroup == ChurnGroup.None)
            {
                return null;
            }

            PieceMonitor pieceMonitor = MonoSingletons.Get<PieceMonitor>();
            int currentFatJellyCount = pieceMonitor.LivingFatJelliesOnBoard;
            // The rule set turns the count of living fat jellies into a probability. The roll
            // happens once per call, and when it passes the whole churn batch is returned.
            float spawnProbability = _churnPreventionDrop.CheckConditions(currentFatJellyCount);

            if (UnityEngine.Random.Range(0.0f, 1.0f) < spawnProbability)
            {
                return DropChurnPreventionJellies(step);
            }

            return null;
        }

        public PuzzlePieceConfig[] DropChurnPreventionJellies(int step)
        {
            List<PuzzlePieceConfig> drops = new List<PuzzlePieceConfig>();
            // SingleFatJellyDrop yields one jelly of the fat size; every other mode yields
            // _smallChurnPrevDropCount jellies of size 1. Example with the fallback values: one
            // size-5 jelly, or five size-1 jellies.
            int size = _churnPreventionMode == ChurnPreventionMode.SingleFatJellyDrop ? _fatChurnPrevDropSize : 1;
            PuzzlePieceColor color = GetRandomColorForStep(step);

            // if fixed color drops are off, we'll use the color that appears most frequently on the board.
            if (color == PuzzlePieceColor.None)
            {
                color = MonoSingletons.Get<PieceMonitor>().MostFrequentJellyColorOnBoard;
            }

            // Every jelly in one batch shares this size and color, each taken as a Clone of this
            // one config.
            PuzzlePieceConfig churnPreventionJelly = PuzzlePieceConfig.Jelly(size, color);
            int dropCount = _churnPreventionMode == ChurnPreventionMode.SingleFatJellyDrop ? 1 : _smallChurnPrevDropCount;

            for (int i = 0; i < dropCount; i++)
            {
                drops.Add(churnPreventionJelly.Clone());
            }

            return drops.ToArray();
        }

        public PuzzlePieceColor GetRandomColorForStep(int step)
        {
            if (_colorProgression == null)
            {
                // None also tells the churn path to fall back to the board's most frequent color.
                return PuzzlePieceColor.None;
            }

            return _colorProgression.GetRandomColorForStep(step);
        }

        private int GetRandomSizeForStep(int step, bool isCascade)
        {
            // Checked before the cascade flag, so special modes also get size 1 for cascade drops.
            if (IgnoreSizeProgression)
            {
                return 1;
            }

            if (isCascade)
            {
                JPDebug.Assert(_cascadeSizeProgression != null, "SpawnerService: _cascadeSizeProgression not set up. For " + _levelName);

                return _cascadeSizeProgression.GetRandomSizeForStep(step);
            }

            // Precondition: Configure has run, since the regular progression is used here without
            // a check.
            return _sizeProgression.GetRandomSizeForStep(step);
        }

        public DefinedDropConfig TryGetDefinedDropForStep(int step)
        {
            // Null both before Configure and for steps without a defined drop; entries merged by
            // SetupDefinedDrops come back as one config.
            if (_definedDropByStep == null || !_definedDropByStep.ContainsKey(step))
            {
                return null;
            }

            return _definedDropByStep[step];
        }

        public FillMethodType CurrentFillMethod
        {
            get
            {
                JPDebug.Assert(_fillMethodConfig != null, "SpawnerService: _fillMethodConfig not set up. For " + _levelName);

                // Fails the assertion after EndLevel or Cleanup, since both clear the fill config.
                return _fillMethodConfig.Type;
            }
        }

        public float DripFillRate
        {
            get
            {
                JPDebug.Assert(_fillMethodConfig != null, "SpawnerService: _fillMethodConfig not set up. For " + _levelName);

                return _fillMethodConfig.Rate;
            }
        }
    }
}
