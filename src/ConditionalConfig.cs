/*
 * Holds drop-chance rules. ConditionalConfig pairs a drop with a rule profile name.
 * ConditionalDrops pairs a drop with a ConditionalProfile and, given a count, returns the highest
 * Chance among the rules whose comparison against that count holds.
 */
using System;
using FullInspector;
using UnityEngine;


namespace DorlaRia
{
    [Serializable]
    public class ConditionalConfig
    {
        [InspectorCollectionRotorzFlags(HideAddButton = true)]
        public PuzzlePieceConfig Drop;
        public string ConditionalDropProfile;

        public ConditionalConfig()
        {
        }
    }

    public class ConditionalDrops
    {
        public PuzzlePieceConfig drop;
        public ConditionalProfile RuleSet;

        public ConditionalDrops()
        {
        }

        /// <summary>
        /// RuleSet must be set. Example: rules (GreaterOrEqual 3, 0.2) and (Equals 5, 0.5) give 0.5
        /// for count 5, 0.2 for count 4, and 0 for count 2, since no rule passes.
        /// </summary>
        public float CheckConditions(int count)
        {
            //Check and return chance
            var chance = 0f;

            foreach (var rule in this.RuleSet.Rules)
            {
                if (this.CheckRule(rule, count))
                {
                    if (rule.Chance > chance)
                    {
                        chance = rule.Chance;
                    }
                }
            }

            return chance;
        }

        bool CheckRule(ConditionalRule rule, int currentAmount)
        {
            // A Condition value with no case below leaves this false, so such rules never pass.
            var conditionPassed = false;

            switch (rule.Condition)
            {
                case ConditionalComparisson.Equals:
                    conditionPassed = currentAmount == rule.Amount;
                    break;
                case ConditionalComparisson.GreaterOrEqual:
                    conditionPassed = currentAmount >= rule.Amount;
                    break;
                case ConditionalComparisson.GreaterThan:
                    conditionPassed = currentAmount > rule.Amount;
                    break;
                case ConditionalComparisson.LessOrEqual:
                    conditionPassed = currentAmount <= rule.Amount;
                    break;
                case ConditionalComparisson.LessThan:
                    conditionPassed = currentAmount < rule.Amount;
                    break;
            }
            return conditionPassed;
        }
    }
    public class ConditionalProfile
    {
        public ConditionalRule[] Rules;

        public ConditionalProfile()
        {
        }
    }

    [Serializable]
    public class ConditionalRule
    {
        /// <summary>
        /// Right-hand operand: Condition reads as count compared with Amount, e.g. LessThan passes
        /// when count &lt; Amount.
        /// </summary>
        public int Amount;
        public float Chance;
        public ConditionalComparisson Condition;

        public ConditionalRule()
        {
        }
    }
}
