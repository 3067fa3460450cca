using UnityEngine;

namespace DorlaRia
{
    public class JellyAudioManager : MonoBehaviour {

		IAudioService _audioService;
		ILevelPlayService _levelPlayService;

        public bool PitchOnTouch = true;
        public bool PitchOnMerge = true;

		[Range (0.1f, 1.0f)]
		public float PitchFactor = 0.1f;

		/// <summary>
		/// Both services must be registered before this component's Awake runs.
		/// </summary>
		private void Awake () {
			_audioService = ServiceLocator.Get<IAudioService> ();
			_levelPlayService = ServiceLocator.Get<ILevelPlayService> ();
		}

		/// <summary>
		/// Plays the sound when a jelly pops
		/// </summary>
		public void PlayJellyPop(bool small = false, bool terminal = false) {
			// When both flags are set, small wins over terminal.
			_audioService.PlaySFX (small ? AudioConfig.SFX_JELLY_POP_SMALL : (terminal ? AudioConfig.SFX_JELLY_POP_TERMINAL : AudioConfig.SFX_JELLY_POP_FAT));
		}

		/// <summary>
		/// Plays the sound when a jelly gets merged. Takes the order of merging into account
		/// </summary>
		/// <param name="orderInMerge">Order in merge. From the center to the outside of an cluster. 
		/// The further a jelly is away from the center of the merge the higher will be its order.</param>
		public void PlayJellyGetMerged(int orderInMerge) {
            float pitch = PitchOnMerge ? GetPitch (orderInMerge) : 1f;
			_audioService.PlaySFX (AudioConfig.SFX_JELLY_GET_MERGED, pitch);
		}

        /// <summary>
        /// Play the sound when a jelly match is detected. The currently used sound depends on isHardHat and isVine.
        /// </summary>
        /// <param name="isHardHat">If set to <c>true</c> is hard hat.</param>
        /// <param name="isVine">If set to <c>true</c> is vine.</param>
        public void PlayJellyMatch(bool isHardHat, bool isVine) {
			// The pitch rises with the number of touched jellies. When both flags are set, hard
			// hat wins over vine.
			float pitch	= PitchOnTouch ? GetPitch (_levelPlayService.TouchedJellyCount ()) : 1f;
            
            if(isHardHat) {
                _audioService.PlaySFX(AudioConfig.SFX_JELLY_MATCH_ND, pitch);
            } 
            else if(isVine) {
                _audioService.PlaySFX(AudioConfig.SFX_JELLY_MATCH_FND, pitch);
            }
            else {
				_audioService.PlaySFX(AudioConfig.SFX_JELLY_MATCH, pitch);
			}
        }

		/// <summary>
		/// With a factor of 0.1, count 1 gives 1.0 and count 4 gives 1.3, while count 0 drops to
		/// 0.9.
		/// </summary>
		private float GetPitch(int count) {
			return 1f + ((count - 1) * PitchFactor);
		}

    }
}
