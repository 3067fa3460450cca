/*
 * Serializable data for a factory map node: the resource type it handles, its icon and name key,
 * and an ordered list of upgrade tiers. Each tier has a production limit, a duration and a build
 * cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    [Serializable]
    public class FactoryUpgradeTier
    {
        public int limit;
        public float duration;
        public Resource buildCost = new Resource();
    }

    [Serializable]
    public class FactoryNodeConfig : IValidatable
    {
        public string midCurrencyIcon;
        public ResourceType resourceType;
        public string factoryName = "Enter factory name localization code";

        private List<FactoryUpgradeTier> _upgradeTiers;

        /// <summary>
        /// The list is created here, so UpgradeTiers is non-null unless the setter assigns null.
        /// </summary>
        public FactoryNodeConfig() {
            _upgradeTiers = new List<FactoryUpgradeTier>();
        }

        public List<FactoryUpgradeTier> UpgradeTiers
        {
            get
            {
                return _upgradeTiers;
            }

            set
            {
                _upgradeTiers = value;
            }
        }
    }
}
