// Unity engine stand-in: audio (no sound): AudioSource and AudioClip hold their values.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = true; }
		/// <summary>
		/// Does nothing; Unity plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; }
	}
}
