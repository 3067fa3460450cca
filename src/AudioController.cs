/*
 * Holds the game's clip table, which GetClip looks up by name, and manages which clips keep their
 * audio data loaded. On Start the controller registers itself with IAudioService if that service
 * exists, and logs a warning otherwise. PrepareFor then loads or unloads clip data for a given
 * context.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorlaRia {

	[System.Serializable]
	public class AudioClipWrapper {
		public const int NO_LIMIT = -1;

		public AudioClip Clip;
		public bool RandomPitch = false;
		public bool MetaGame = false;
		public bool InGame = false;
		public int InstanceLimit = NO_LIMIT;
	}


	[System.Serializable]
	public class AudioController : FullInspector.BaseBehavior {

		/// <summary>
		/// The audio clips. Includes all clips in the game.
		/// </summary>
		[SerializeField]
		public Dictionary<string, AudioClipWrapper> AudioClipsByName;

        /// <summary>
        /// Yields the wrapper when the name is a key of AudioClipsByName and Option.None otherwise.
        /// A null id makes Dictionary.TryGetValue throw.
        /// </summary>
        public Option<AudioClipWrapper> GetClip(string id) {
            AudioClipWrapper result;
            if(AudioClipsByName.TryGetValue(id, out result)) {
                return result;
            }
            
            return Option.None;
        }

		protected void Start () {
			if (ServiceLocator.Has<IAudioService>()) {
				Debug.Log ("Registering audioController");
				ServiceLocator.Get<IAudioService> ().RegisterAudioController (this);
			}
            else {
                JPDebug.LogWarning("AudioController", "Couldn't set up");
            }
        }

		public void PrepareFor(Context context) {
			if(AudioClipsByName != null) {
				foreach (var clipWrapper in AudioClipsByName.Values) {
					if(clipWrapper.Clip != null) {
						// Only the MetaGame flag decides. In Context.MetaGame, flagged clips load
						// and unflagged ones unload; in any other context every non-null clip is
						// unloaded.
						bool loadData = context == Context.MetaGame && clipWrapper.MetaGame;

						if(loadData)
							clipWrapper.Clip.LoadAudioData();
						else
							clipWrapper.Clip.UnloadAudioData();
					}
				}
			}
		}

	}

}
