/*
 * Contract for sound effects and music: volumes, on/off and toggle state, playback by string id,
 * and registration of Unity AudioSources and an AudioController.
 */
using UnityEngine;

namespace DorlaRia
{
    public interface IAudioService : IService
    {
        bool HasAudioController  { get; }
        float SFXVolume { get; set; }
        float MusicVolume { get; set; }

        void SetInitialAudioState();

        void EnableSFX(bool state);
        void EnableMusic(bool state);
        void ToggleSFX();
        void ToggleMusic();
        void PlaySFX(string audioSFXid, float pitch = 1f, float delayInSecs = 0f, bool muteOthers = false);

        void PlayMusic(string musicID, float pitch = 1f);
        void StopMusic(float fadeOutAttenuation = 0.05f);

        /// <summary>
        /// The isMusicSource flag separates music sources from SFX sources.
        /// RegisteredAudioSourceCount reports how many sources have been registered.
        /// </summary>
        void RegisterAudioSource(AudioSource source, bool isMusicSource);
        void RegisterAudioController(AudioController controller);
        void PrepareAudioFor(Context context);

        int RegisteredAudioSourceCount { get; }
    }
}
