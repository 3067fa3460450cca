/*
 * On Start, registers the required AudioSource with IAudioService, as a music source when
 * IsMusicSource is set. If no such service exists, nothing is registered.
 */
using UnityEngine;

namespace DorlaRia {
	[RequireComponent (typeof(AudioSource))]
	public class MainAudioSource : MonoBehaviour {

		public bool IsMusicSource;
		AudioSource _source;

		private void Start () {
			_source = GetComponent<AudioSource>();
			if (ServiceLocator.Has<IAudioService> ()) {
				ServiceLocator.Get<IAudioService> ().RegisterAudioSource (_source, IsMusicSource);
			}
		}

	}
}
