/*
 * Central table of audio clip names and the lookups over them. Static strings name each music
 * track and sound effect, and MusicVolume gives a per-track volume keyed by the same music names.
 * The switch helpers map BoostType and BlockType values onto those names, and callers such as
 * JellyAudioManager pass the returned names to IAudioService.PlaySFX. Each helper returns
 * string.Empty for any type it has no case for. Several fields hold the same clip name, so they
 * play the same sound.
 */
using UnityEngine;
using System.Collections.Generic;

namespace  DorlaRia
{
    public static class AudioConfig {

        public static float UI_SLIDE_DELAY = 0.1f;
        /// <summary>
        /// Keys are the same strings as MUSIC_START_THEME, MUSIC_MAP_THEME and MUSIC_INGAME_SEA
        /// below. The map theme is set to half the level of the other two tracks (0.5 against 1.0).
        /// </summary>
        public static Dictionary<string, float> MusicVolume = new Dictionary<string, float> {
        						{"music_startmenu_theme", 1.0f},
		                        {"music_map_theme", 0.5f},
		                        {"music_ingame_sea", 1.0f},
                                };

		public static string MUSIC_START_THEME = "music_startmenu_theme";
		public static string MUSIC_MAP_THEME = "music_map_theme";
		public static string MUSIC_INGAME_SEA = "music_ingame_sea";

		public static string SFX_JELLY_MATCH = "sfx_jelly_match";
		/// <summary>
		/// JellyAudioManager.PlayJellyMatch plays this when isHardHat is true. It plays
		/// SFX_JELLY_MATCH_FND when isVine is true and isHardHat is false, and plain
		/// SFX_JELLY_MATCH otherwise.
		/// </summary>
		public static string SFX_JELLY_MATCH_ND = "sfx_jelly_match_diamond";
		public static string SFX_JELLY_MATCH_FND = "sfx_jelly_match_vine";
		public static string SFX_JELLY_GET_MERGED = "sfx_jelly_get_merged";
		public static string SFX_JELLY_POP_FAT = "sfx_jelly_pop_fat";
		public static string SFX_JELLY_POP_SMALL = "sfx_jelly_pop_small";
		public static string SFX_JELLY_POP_TERMINAL = "sfx_jelly_pop_terminal";

		public static string SFX_BAD_JELLY_ACTION = "sfx_bad_jelly_action";
		public static string SFX_BAD_JELLY_HIT = "sfx_bad_jelly_hit";

		/// <summary>
		/// GrowSfxForBlock picks the _ACT names of these growing-blocker pairs and
		/// HitSfxForGrowingBlocker picks the _HIT names. Grass maps to the bush pair.
		/// </summary>
		public static string SFX_GROWING_BUSH_ACT = "sfx_growing_bush_act";
		public static string SFX_GROWING_BUSH_HIT = "sfx_growing_bush_hit";
		public static string SFX_GROWING_DIRT_ACT = "sfx_growing_dirt_act";
		public static string SFX_GROWING_DIRT_HIT = "sfx_growing_dirt_hit";
		public static string SFX_GROWING_STONE_ACT = "sfx_growing_stone_act";
		public static string SFX_GROWING_STONE_HIT = "sfx_growing_stone_hit";

		public static string SFX_MODIFIER_KEY = "sfx_key";
		public static string SFX_MODIFIER_LOCK = "sfx_lock";

		public static string SFX_HIT_CHAIN = "sfx_hit_chain";
		public static string SFX_HIT_GRASS = "sfx_hit_grass";
		public static string SFX_HIT_DIRT = "sfx_hit_dirt";
		public static string SFX_HIT_STONE = "sfx_hit_stone";
		public static string SFX_HIT_STEEL = "sfx_hit_steel";
		public static string SFX_HIT_SLIME_BLOCKER = "sfx_hit_slime_blocker";
		public static string SFX_HIT_BARREL = "sfx_hit_barrel";
		public static string SFX_HIT_CRATE = "sfx_hit_crate";
		public static string SFX_HIT_BOULDER = "sfx_hit_boulder";

		public static string SFX_DESTROY_CHAIN = "sfx_destroy_chain";
		/// <summary>
		/// SFX_DESTROY_GRASS, SFX_DESTROY_STEEL and SFX_DESTROY_SLIME_BLOCKER hold the same names
		/// as their hit counterparts, so destroying those blocks plays the same clip as hitting
		/// them. The other destroy entries have clips of their own.
		/// </summary>
		public static string SFX_DESTROY_GRASS = "sfx_hit_grass";
		public static string SFX_DESTROY_DIRT = "sfx_destroy_dirt";
		public static string SFX_DESTROY_STONE = "sfx_destroy_stone";
		public static string SFX_DESTROY_STEEL = "sfx_hit_steel";
		public static string SFX_DESTROY_SLIME_BLOCKER = "sfx_hit_slime_blocker";
		public static string SFX_DESTROY_BARREL = "sfx_destroy_barrel";
		public static string SFX_DESTROY_CRATE = "sfx_destroy_crate";
		public static string SFX_DESTROY_BOULDER = "sfx_destroy_boulder";

		/// <summary>
		/// Targeting a boost plays the same clip as the quit button (and SFX_UI_BUTTON_NEGATIVE).
		/// Executing a boost plays the terminal jelly pop clip.
		/// </summary>
		public static string SFX_BOOST_TARGET = "sfx_ui_button_quit";
		public static string SFX_BOOST_EXECUTE = "sfx_jelly_pop_terminal";

		public static string SFX_BOOST_TRIGGER_METEOR = "sfx_meteor_boost";
		public static string SFX_BOOST_TRIGGER_GROW = "sfx_grow_boost";
		public static string SFX_BOOST_TRIGGER_SWAP = "sfx_swap_boost";

		public static string SFX_OBJ_SCORE = "sfx_obj_score";
		public static string SFX_OBJ_COLLECTED = "sfx_obj_collected";
		public static string SFX_OBJ_COLLECTED_LOSE = "sfx_obj_collected_lose";
		public static string SFX_OBJ_COMPLETE = "sfx_obj_complete";
		public static string SFX_OBJ_COMPLETE_LOSE = "sfx_obj_complete_lose";
		public static string SFX_OBJ_ROUND_WIN = "sfx_obj_round_win";
		public static string SFX_OBJ_ROUND_LOSE = "sfx_obj_round_lose";

		public static string SFX_UI_BUTTON_QUIT = "sfx_ui_button_quit";
		public static string SFX_UI_BUTTON_PLAY = "sfx_ui_button_play";
		public static string SFX_UI_BUTTON_NEGATIVE = "sfx_ui_button_quit";
		public static string SFX_UI_CASCADE = "sfx_ui_cascade";
		public static string SFX_UI_CHAINREACTION = "sfx_ui_chainreaction";
		public static string SFX_UI_POPUP_SLIDE_IN = "sfx_ui_popup_slide_in";
		public static string SFX_UI_POPUP_SLIDE_OUT = "sfx_ui_popup_slide_out";

		public static string SFX_EARN_HONEYCOMB = "sfx_earn_honeycomb";
		public static string SFX_REBUILD_MONUMENT = "sfx_rebuild_monument";
		public static string SFX_REBUILD_FACTORY = "sfx_rebuild_factory";
		/// <summary>
		/// Unlocking a resource card and buying one name the same clip.
		/// </summary>
		public static string SFX_UNLOCK_RESCARD = "sfx_resource_card";
		public static string SFX_BUY_RESCARD = "sfx_resource_card";

		/// <summary>
		/// Only Grow, Meteor and Swap have trigger sounds. For example, BoostType.Swap yields the
		/// swap boost clip name.
		/// </summary>
		public static string TriggerSfxForBoost(BoostType type) {
			switch(type) {
				case BoostType.Grow:
					return AudioConfig.SFX_BOOST_TRIGGER_GROW;

				case BoostType.Meteor:
					return AudioConfig.SFX_BOOST_TRIGGER_METEOR;

				case BoostType.Swap:
					return AudioConfig.SFX_BOOST_TRIGGER_SWAP;
				default:
					return string.Empty;
			}
		}

		public static string GrowSfxForBlock(BlockType type) {
			switch(type) {
				case BlockType.Grass:
					return AudioConfig.SFX_GROWING_BUSH_ACT;
				case BlockType.Dirt:
					return AudioConfig.SFX_GROWING_DIRT_ACT;
				case BlockType.Stone:
					return AudioConfig.SFX_GROWING_STONE_ACT;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Unlike HitSfxForBlock, this picks the growing-blocker hit clips. A Grass block here
		/// yields the bush hit clip instead of SFX_HIT_GRASS.
		/// </summary>
		public static string HitSfxForGrowingBlocker(BlockType type) {
			switch(type) {
				case BlockType.Grass:
					return AudioConfig.SFX_GROWING_BUSH_HIT;
				case BlockType.Dirt:
					return AudioConfig.SFX_GROWING_DIRT_HIT;
				case BlockType.Stone:
					return AudioConfig.SFX_GROWING_STONE_HIT;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Covers eight block types. Grass, Dirt and Stone also appear in the growing-blocker
		/// helpers, but here they get the plain hit clips, and BadJelly gets SFX_BAD_JELLY_HIT.
		/// </summary>
		public static string HitSfxForBlock(BlockType type) {

			switch(type) {
				case BlockType.Grass:
					return AudioConfig.SFX_HIT_GRASS;
				case BlockType.Dirt:
					return AudioConfig.SFX_HIT_DIRT;
				case BlockType.Stone:
					return AudioConfig.SFX_HIT_STONE;
                case BlockType.Steel:
                    return AudioConfig.SFX_HIT_STEEL;
				case BlockType.Barrel:
					return AudioConfig.SFX_HIT_BARREL;
				case BlockType.Boulder:
					return AudioConfig.SFX_HIT_BOULDER;
				case BlockType.Crate:
					return AudioConfig.SFX_HIT_CRATE;
				case BlockType.BadJelly:
					return AudioConfig.SFX_BAD_JELLY_HIT;
				default:
					return string.Empty;
			}

		}

		public static string DestroySfxForBlock(BlockType type) {

			switch(type) {
				case BlockType.Grass:
					return AudioConfig.SFX_DESTROY_GRASS;
				case BlockType.Dirt:
					return AudioConfig.SFX_DESTROY_DIRT;
				case BlockType.Stone:
					return AudioConfig.SFX_DESTROY_STONE;
                case BlockType.Steel:
                    return AudioConfig.SFX_DESTROY_STEEL;
				case BlockType.Barrel:
					return AudioConfig.SFX_DESTROY_BARREL;
				case BlockType.Boulder:
					return AudioConfig.SFX_DESTROY_BOULDER;
				case BlockType.Crate:
					return AudioConfig.SFX_DESTROY_CRATE;
				// BadJelly has no destroy clip of its own and returns the same clip as in
				// HitSfxForBlock.
				case BlockType.BadJelly:
					return AudioConfig.SFX_BAD_JELLY_HIT;
				default:
					return string.Empty;
			}

		}

    }
    


}
