/*
 * Audio playback contract. Music is set, given a volume and stopped through promises. Effects
 * resolve to a Sound handle, which SetVolume, SetPlaybackTime and FadeOut then take to change that
 * one playing sound.
 */
using RSG;
using UnityEngine;
using UnityEngine.Audio;

namespace Ixnovio.Mobile.Sounds
{
    public interface ISoundService
    {
        bool MusicEnabled { get; set; }
        bool EffectsEnabled { get; set; }
        IPromise SetMusic(AudioClip musicClip, float startTime = 0f);
        IPromise SetMusicVolume(float volume);
        IPromise StopMusic();
        IPromise<Sound> PlayEffect(AudioClip audioClip, float randomPitchRange = 0f, float startTime = 0f, float endTime = 0f, bool looping = false);
        /// <summary>
        /// The positional overload adds spatialBlend, minDistance and maxDistance with defaults of
        /// 1, 5 and 100; its other defaults match the non-positional overload.
        /// </summary>
        IPromise<Sound> PlayEffect(AudioClip audioClip,
            Vector3 worldPosition,
            float randomPitchRange = 0f,
            float startTime = 0f,
            float endTime = 0f,
            float spatialBlend = 1f,
            float minDistance = 5f,
            float maxDistance = 100f,
            bool looping = false);
        void SetVolume(Sound sound, float volume);
        void SetPlaybackTime(Sound sound, float time);
        IPromise FadeOut(Sound soundToFadeOut, float fadeOutDuration = 1f, float startFadeOutTime = 0f);
    }

    /// <summary>
    /// This enum has the same name as UnityEngine.Audio.AudioMixerGroup, imported above; inside
    /// this namespace the enum wins name lookup, so code here that needs Unity's class must qualify
    /// it.
    /// </summary>
    public enum AudioMixerGroup
    {
        FX,
        Music
    }
}
