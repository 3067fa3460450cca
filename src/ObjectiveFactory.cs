/*
 * Maps each objective config to a configured objective instance, with one class per type except
 * for two types that share a class.
 */
namespace DorlaRia
{
    /// <summary>
    /// Builds the objective for an ObjectiveConfig from its Type.
    /// </summary>
    public static class ObjectiveFactory
    {
        public static IObjective CreateObjective(ObjectiveConfig config)
        {
            IObjective objective;
            switch (config.Type)
            {
                case ObjectiveConfigType.Moves:
                    objective = new MovesObjective();
                    break;
                case ObjectiveConfigType.Score:
                    objective = new ScoreObjective();
                    break;
                case ObjectiveConfigType.CollectColor:
                    objective = new CollectColourObjective();
                    break;
                case ObjectiveConfigType.CollectModifier:
                    objective = new CollectModifierObjective();
                    break;
                case ObjectiveConfigType.DontCollectModifier:
                    objective = new DontCollectModifierObjective();
                    break;
                case ObjectiveConfigType.CollectType:
                // ClearType and CollectType build the same class; the config passed to Configure
                // still carries which Type it was.
                case ObjectiveConfigType.ClearType:
                    objective = new CollectTypeObjective();
                    break;
                case ObjectiveConfigType.CollectBrush:
                    objective = new CollectBrushObjective();
                    break;
                default:
                    // Reached only by a value outside the eight listed types, because every named
                    // type has a case.
                    throw new ConfigException("ObjectiveFactory: Unknown objective type " + config.Type);
            }
            // Runs before the objective is returned, so callers get one ready to evaluate; for
            // MovesObjective this also resets the added moves to 0.
            objective.Configure(config);
            return objective;
        }
    }
}
