using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Music and sound effects. The scene's MainAudioSources and AudioController register
    /// themselves at their Start; the clips come from the AudioController by id. The SFX and music
    /// toggles are the settings "enable_sfx" and "enable_music": a disabled channel is muted, and a
    /// muted effect is not played at all. The first SFX source plays effects at normal pitch, the
    /// last one those with another pitch.
    /// </summary>
    public class AudioService : AbstractService, IAudioService
    {
        private const float RANDOM_PITCH_RANGE = 0.1f;
        private const float MUSIC_FADE_STEP_IN_SECONDS = 0.05f;

        private readonly List<AudioSource> _sfxSources = new List<AudioSource>();
        private readonly List<AudioSource> _musicSources = new List<AudioSource>();
        private AudioController _audioController;

        private float _sfxVolume = 1f;
        private float _musicVolume = 1f;
        private string _currentMusicID;
        private int _fadeOutActionID = -1;

        public bool HasAudioController
        {
            get { return _audioController != null; }
        }

        public int RegisteredAudioSourceCount
        {
            get { return _sfxSources.Count + _musicSources.Count; }
        }

        public float SFXVolume
        {
            get { return _sfxVolume; }
            set
            {
                _sfxVolume = value;
                foreach (AudioSource source in _sfxSources)
                {
                    source.volume = _sfxVolume;
                }
            }
        }

        /// <summary>
        /// The music sources play at this volume times the current music's AudioConfig.MusicVolume.
        /// </summary>
        public float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                _musicVolume = value;
                foreach (AudioSource source in _musicSources)
                {
                    source.volume = CurrentMusicVolume();
                }
            }
        }

        public override void Start()
        {
        }

        public override void Cleanup(bool triggeredManually)
        {
            CancelFadeOut();
            _sfxSources.Clear();
            _musicSources.Clear();
            _audioController = null;
            _currentMusicID = null;
        }

        public void RegisterAudioSource(AudioSource source, bool isMusicSource)
        {
            if (isMusicSource)
            {
                _musicSources.Add(source);
                source.loop = true;
                source.volume = CurrentMusicVolume();
                source.mute = !IsEnabled(SettingsService.PPREFS_KEY_MUSIC);
            }
            else
            {
                _sfxSources.Add(source);
                source.volume = _sfxVolume;
                source.mute = !IsEnabled(SettingsService.PPREFS_KEY_SFX);
            }
        }

        public void RegisterAudioController(AudioController controller)
        {
            _audioController = controller;
        }

        public void PrepareAudioFor(Context context)
        {
            if (_audioController != null)
            {
                _audioController.PrepareFor(context);
            }
        }

        #region Settings

        /// <summary>
        /// Applies the saved toggles to the sources registered so far; sources that register later
        /// take them on registration.
        /// </summary>
        public void SetInitialAudioState()
        {
            ApplySFXState(IsEnabled(SettingsService.PPREFS_KEY_SFX));
            ApplyMusicState(IsEnabled(SettingsService.PPREFS_KEY_MUSIC));
        }

        public void EnableSFX(bool state)
        {
            ServiceLocator.Get<ISettingsService>().SetEnabled(SettingsService.PPREFS_KEY_SFX, state);
            ApplySFXState(state);
        }

        public void EnableMusic(bool state)
        {
            ServiceLocator.Get<ISettingsService>().SetEnabled(SettingsService.PPREFS_KEY_MUSIC, state);
            ApplyMusicState(state);
        }

        public void ToggleSFX()
        {
            EnableSFX(!IsEnabled(SettingsService.PPREFS_KEY_SFX));
        }

        public void ToggleMusic()
        {
            EnableMusic(!IsEnabled(SettingsService.PPREFS_KEY_MUSIC));
        }

        private void ApplySFXState(bool state)
        {
            foreach (AudioSource source in _sfxSources)
            {
                source.mute = !state;
            }
        }

        private void ApplyMusicState(bool state)
        {
            foreach (AudioSource source in _musicSources)
            {
                source.mute = !state;
            }
        }

        private static bool IsEnabled(string settingsKey)
        {
            return ServiceLocator.Get<ISettingsService>().IsEnabled(settingsKey);
        }

        #endregion

        #region Playing

        /// <summary>
        /// Nothing plays while SFX is off, without an audio controller or source, or for an unknown
        /// id. A delay plays the effect later through the scheduler. muteOthers stops the effects
        /// that are still playing first.
        /// </summary>
        public void PlaySFX(string audioSFXid, float pitch = 1f, float delayInSecs = 0f, bool muteOthers = false)
        {
            if (delayInSecs > 0f)
            {
                ServiceLocator.Get<IScheduler>().ScheduleAction(() => PlaySFX(audioSFXid, pitch, 0f, muteOthers), delayInSecs, false);
                return;
            }

            if (!IsEnabled(SettingsService.PPREFS_KEY_SFX) || _audioController == null || _sfxSources.Count == 0)
            {
                return;
            }

            AudioClipWrapper clip;
            if (!_audioController.GetClip(audioSFXid).TryGetValue(out clip) || clip.Clip == null)
            {
                JPDebug.LogWarning("AudioService", "Unknown SFX " + audioSFXid);
                return;
            }

            if (muteOthers)
            {
                foreach (AudioSource other in _sfxSources)
                {
                    other.Stop();
                }
            }

            if (clip.RandomPitch)
            {
                pitch *= Random.Range(1f - RANDOM_PITCH_RANGE, 1f + RANDOM_PITCH_RANGE);
            }

            AudioSource source = Mathf.Approximately(pitch, 1f) ? _sfxSources[0] : _sfxSources[_sfxSources.Count - 1];
            source.pitch = pitch;
            source.PlayOneShot(clip.Clip, _sfxVolume);
        }

        /// <summary>
        /// The music loops on every music source. The same music already playing goes on
        /// unchanged. With music off the sources play muted, so enabling music later is heard at
        /// once.
        /// </summary>
        public void PlayMusic(string musicID, float pitch = 1f)
        {
            CancelFadeOut();

            if (_audioController == null)
            {
                return;
            }

            AudioClipWrapper clip;
            if (!_audioController.GetClip(musicID).TryGetValue(out clip) || clip.Clip == null)
            {
                JPDebug.LogWarning("AudioService", "Unknown music " + musicID);
                return;
            }

            _currentMusicID = musicID;
            foreach (AudioSource source in _musicSources)
            {
                source.pitch = pitch;
                source.volume = CurrentMusicVolume();
                if (source.clip == clip.Clip && source.isPlaying)
                {
                    continue;
                }
                source.clip = clip.Clip;
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// Fades the music out, lowering the volume by fadeOutAttenuation every step, then stops it.
        /// </summary>
        public void StopMusic(float fadeOutAttenuation = 0.05f)
        {
            CancelFadeOut();
            _currentMusicID = null;

            if (fadeOutAttenuation <= 0f || !ServiceLocator.Has<IScheduler>())
            {
                StopMusicSources();
                return;
            }

            _fadeOutActionID = ServiceLocator.Get<IScheduler>().ScheduleAction(() => FadeOutStep(fadeOutAttenuation), MUSIC_FADE_STEP_IN_SECONDS, true);
        }

        private void FadeOutStep(float fadeOutAttenuation)
        {
            bool silent = true;
            foreach (AudioSource source in _musicSources)
            {
                source.volume = Mathf.Max(0f, source.volume - fadeOutAttenuation);
                silent &= source.volume <= 0f;
            }

            if (silent)
            {
                CancelFadeOut();
                StopMusicSources();
            }
        }

        private void StopMusicSources()
        {
            foreach (AudioSource source in _musicSources)
            {
                source.Stop();
                source.volume = CurrentMusicVolume();
            }
        }

        private void CancelFadeOut()
        {
            if (_fadeOutActionID != -1 && ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_fadeOutActionID);
            }
            _fadeOutActionID = -1;
        }

        private float CurrentMusicVolume()
        {
            float musicVolume;
            if (_currentMusicID != null && AudioConfig.MusicVolume.TryGetValue(_currentMusicID, out musicVolume))
            {
                return _musicVolume * musicVolume;
            }
            return _musicVolume;
        }

        #endregion
    }
}
