// Unity engine stand-in: audio (no sound): AudioSource and AudioClip hold their values.
namespace UnityEngine
{
	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loaded = 2
	}

	public sealed class AudioClip : Object
	{
		public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Unloaded;

		public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
		public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = true; time = 0f; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_Playing = false; }
	}
}
