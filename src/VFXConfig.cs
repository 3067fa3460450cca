/*
 * Names the prefab keys for the game's visual effects as static strings and maps a boost type to
 * the key of its targeting effect.
 */
namespace DorlaRia
{
	/// <summary>
	/// The keys are plain static fields rather than constants, so other code can reassign them at
	/// runtime.
	/// </summary>
	public static class VFXConfig
	{
		public static string VFX_HOLD_HIGHLIGHT = "prefab_vfx_hold_highlight";

        public static string VFX_MERGE_HIGHLIGHT = "prefab_vfx_merge_radius";
		public static string VFX_BLOCKER_DEFAULT_DAMAGE = "prefab_vfx_blocker_default_damage";
		public static string VFX_BLOCKER_POP = "prefab_vfx_blocker_pop";

		public static string VFX_JELLY_STATE_TERMINAL = "prefab_vfx_jelly_state_terminal";

        public static string VFX_JELLY_POP_TERMINAL_PARTICLES = "prefab_vfx_jelly_pop_terminal_particles";
		public static string VFX_JELLY_POP_SMALL = "prefab_vfx_jelly_pop_small";
		/// <summary>
		/// The medium and large pops share one prefab key.
		/// </summary>
		public static string VFX_JELLY_POP_MEDIUM = "prefab_vfx_jelly_pop";
		public static string VFX_JELLY_POP_LARGE = "prefab_vfx_jelly_pop";
		public static string VFX_JELLY_POP_TERMINAL = "prefab_vfx_jelly_pop_terminal";

        public static string VFX_BOOST_EXECUTE_METEOR = "prefab_vfx_boost_execute_meteor";
        public static string VFX_BOOST_EXECUTE_GROW = "prefab_vfx_boost_execute_grow";
        public static string VFX_BOOST_EXECUTE_SWAP = "prefab_vfx_boost_execute_swap";

        public static string VFX_BOOST_TARGET_METEOR = "prefab_vfx_boost_target_meteor";
        public static string VFX_BOOST_TARGET_GROW = "prefab_vfx_boost_target_grow";
        public static string VFX_BOOST_TARGET_SWAP = "prefab_vfx_boost_target_swap";

        public static string VFX_NODE_HIGHLIGHT = "prefab_vfx_node_highlight";

        /// <summary>
        /// Grow and Swap have their own targeting effects; every other boost type falls back to the
        /// meteor effect.
        /// </summary>
        public static string GetTargetVFXFor(BoostType boostType)
        {
            switch (boostType)
            {
                case BoostType.Grow: return VFX_BOOST_TARGET_GROW;
                case BoostType.Swap: return VFX_BOOST_TARGET_SWAP;
                default: return VFX_BOOST_TARGET_METEOR;
            }
        }

    }
}
