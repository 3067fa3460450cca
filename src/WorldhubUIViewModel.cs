/*
 * Plain data for the world hub: each world's index, name key and lock state, gathered in a config
 * wrapping their list.
 */
using System.Collections.Generic;
using UnityEngine;
namespace DorlaRia
{
	public class WorldConfig
	{
		public int Index;
		public string NameLocalKey;
		public bool IsUnlocked;
	}

    public class WorldHubUIViewConfig
    {
        public List<WorldConfig> WorldConfigs;

        public WorldHubUIViewConfig(List<WorldConfig> worldConfigs)
        {
            WorldConfigs = worldConfigs;
        }
    }
}
