/*
 * Plays background music and sound effects through an audio mixer loaded from the sound asset
 * bundle. Initialize starts the mixer load, which then creates two looping music sources. The
 * music methods and both PlayEffect overloads poll with a PromiseTimer until the pieces they need
 * exist, so calls made before loading finishes are deferred rather than failing. A music change is
 * a crossfade that Tick advances each frame, after which the two music sources swap roles. Each
 * effect gets its own AudioSource and is tracked by its Sound identifier so volume, playback time
 * and fade-outs can reach it. Non-looping effects are removed after their clip length, and any
 * effect is removed after a fade-out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Ixnovio.Mobile.Sounds
{
   public class SoundService : ISoundService, ITickable, IInitializable
   {
      private ITime _time;

      private ISoundProvider _soundProvider;
      private AudioMixer _audioMixer;
      private GameObject _soundEffectGo;

      private AudioSource _mainMusicAudioSource;
      private AudioSource _secondaryMusicAudioSource;
      /// <summary>
      /// True while a crossfade is in progress. SetMusic and StopMusic set it, ControlMusic clears
      /// it after the swap, and the music methods wait for it to be false before starting.
      /// </summary>
      private bool _switchMusic;
      /// <summary>
      /// Seconds elapsed in the current crossfade; ControlMusic advances it by frame delta time and
      /// resets it to 0 after the swap.
      /// </summary>
      private float _switchTime;

      /// <summary>
      /// Incremented by each SetMusic call, so a call that is still waiting can tell whether a
      /// newer call came in after it.
      /// </summary>
      private uint _musicToSetId;
      /// <summary>
      /// Volume of the main music source when the crossfade began. It is captured on the first
      /// crossfade frame, so a SetMusicVolume value is faded from rather than jumping straight to
      /// full.
      /// </summary>
      private float? _mainMusicStartVolume;

      /// <summary>
      /// The setting is stored even before the mixer has loaded. SetupAudioMixer assigns it to
      /// itself later so the mixer value is applied then; 0 dB is full level and -80 dB is
      /// effectively silent.
      /// </summary>
      public bool MusicEnabled
      {
         get => PlayerSettings.IsMusicOn;

         set
         {
            PlayerSettings.IsMusicOn = value;
            if (_audioMixer != null)
            {
               _audioMixer.SetFloat("VolumeMusic", value ? 0f : -80f);
            }
         }
      }

      public bool EffectsEnabled
      {
         get => PlayerSettings.IsSoundFXOn;

         set
         {
            PlayerSettings.IsSoundFXOn = value;
            if (_audioMixer != null)
            {
               _audioMixer.SetFloat("VolumeFX", value ? 0f : -80f);
            }
         }
      }

      /// <summary>
      /// Sounds that are still addressable by SetVolume, SetPlaybackTime and FadeOut, keyed by
      /// Sound.Identifier; an entry is added only once the PlayEffect wait has finished.
      /// </summary>
      private Dictionary<Guid, AudioSource> _activeAudioSources = new Dictionary<Guid, AudioSource>();
      /// <summary>
      /// Sources being faded by ControlMusic, mapped to (fade duration, volume at fade start).
      /// </summary>
      private Dictionary<AudioSource, Tuple<float, float>> _audioSourcesToFadeOut = new Dictionary<AudioSource, Tuple<float, float>>();

      [Inject]
      public SoundService(ISoundProvider soundProvider, ITime time)
      {
         _soundProvider = soundProvider;
         _time = time;
      }

      public void Initialize()
      {
         SetupAudioMixer();
      }

      /// <summary>
      /// The new clip starts on the secondary source and ControlMusic crossfades to it. The
      /// returned promise resolves when the swap is complete and is rejected if another SetMusic
      /// call is made before this one passes its wait.
      /// </summary>
      public IPromise SetMusic(AudioClip musicClip, float startTime = 0f)
      {
         _musicToSetId++;
         uint myMusicId = _musicToSetId;
         var setMusicPromise = new Promise();
         var promiseTimer = new PromiseTimer().Run();

         promiseTimer.WaitUntil(timeData =>
         {
            return _soundProvider.IsDone && _audioMixer != null && !_switchMusic && _mainMusicAudioSource != null &&
                   _secondaryMusicAudioSource != null;
         }).Then(() =>
         {
            // A mismatch means a newer SetMusic call was made while this one was waiting, so only
            // the most recent request plays.
            if (_musicToSetId == myMusicId)
            {
               return Promise.Resolved();
            }
            else
            {
               promiseTimer.Stop();
               return Promise.Rejected(new Exception("Set music called again already!"));
            }
         }).Then(() =>
         {
            _secondaryMusicAudioSource.clip = musicClip;
            _switchMusic = true;
            _secondaryMusicAudioSource.Play();
            // The start time is set after Play so the offset applies to the clip that is now
            // playing.
            if (startTime > 0)
            {
               _secondaryMusicAudioSource.time = startTime;
            }
         }).Then(() => promiseTimer.WaitUntil(timeData => _switchMusic == false)).Then(() => promiseTimer.Stop()).Done(() =>
         {
            setMusicPromise.Resolve();
         }, ex => { setMusicPromise.Reject(ex); });

         return setMusicPromise;
      }

      /// <summary>
      /// Waits for the same readiness as SetMusic, including no crossfade in progress, so the
      /// volume is not overwritten by a running fade.
      /// </summary>
      public IPromise SetMusicVolume(float volume)
      {
         var setMusicVolumePromise = new Promise();
         var promiseTimer = new PromiseTimer();
         promiseTimer.Run();

         promiseTimer.WaitUntil(timeData =>
         {
            return _soundProvider.IsDone && _audioMixer != null && !_switchMusic && _mainMusicAudioSource != null &&
                   _secondaryMusicAudioSource != null;
         }).Then(() => promiseTimer.Stop()).Done(() =>
         {
            _mainMusicAudioSource.volume = volume;
            setMusicVolumePromise.Resolve();
         });

         return setMusicVolumePromise;
      }

      /// <summary>
      /// A crossfade with no clip on the secondary source: the main source fades to 0, then the
      /// silent, clip-less source becomes main.
      /// </summary>
      public IPromise StopMusic()
      {
         var stopMusicPromise = new Promise();
         var promiseTimer = new PromiseTimer().Run();

         promiseTimer.WaitUntil(timeData =>
         {
            return _soundProvider.IsDone && _audioMixer != null && !_switchMusic && _mainMusicAudioSource != null &&
                   _secondaryMusicAudioSource != null;
         }).Then(() =>
         {
            _secondaryMusicAudioSource.clip = null;
            _switchMusic = true;
         }).Then(() => promiseTimer.WaitUntil(timeData => _switchMusic == false)).Then(() => promiseTimer.Stop()).Done(() =>
         {
            stopMusicPromise.Resolve();
         });

         return stopMusicPromise;
      }

      /// <summary>
      /// Plays a non-positional (2D) effect on a shared "SoundEffects" object. The promise resolves
      /// with the Sound as soon as playback starts, not when it ends.
      /// </summary>
      public IPromise<Sound> PlayEffect(AudioClip audioClip, float randomPitchRange = 0f, float startTime = 0f, float endTime = 0f, bool looping = false)
      {
         var soundPromise = new Promise<Sound>();
         Sound sound = new Sound(audioClip.name, AudioMixerGroup.FX, audioClip.length);
         PromiseTimer promiseTimer = new PromiseTimer();
         promiseTimer.Run();

         promiseTimer.WaitUntil(timeData => { return _soundProvider.IsDone && _audioMixer != null; }).Done(() =>
         {
            // The shared object is created lazily on the first effect; each effect adds its own
            // AudioSource component to it.
            if (_soundEffectGo == null)
            {
               _soundEffectGo = new GameObject("SoundEffects");
            }

            AudioSource soundSource = _soundEffectGo.AddComponent<AudioSource>();
            soundSource.dopplerLevel = 0;
            soundSource.loop = looping;
            soundSource.spatialBlend = 0f; //2D
            soundSource.outputAudioMixerGroup = _audioMixer.FindMatchingGroups(AudioMixerGroup.FX.ToString()).FirstOrDefault();
            soundSource.clip = audioClip;
            // Pitch is drawn uniformly around the source's current pitch; with the default pitch
            // of 1 and a range of 0.1, the result lies between 0.9 and 1.1, and a range of 0
            // leaves it at 1.
            soundSource.pitch = UnityEngine.Random.Range(soundSource.pitch - randomPitchRange, soundSource.pitch + randomPitchRange);
            soundSource.Play();

            if (startTime > 0f)
            {
               soundSource.time = startTime;
            }

            // endTime is measured from now on the DSP clock, and it is used only when it is
            // positive and later than startTime.
            if (endTime > 0f && endTime > startTime)
            {
               soundSource.SetScheduledEndTime(AudioSettings.dspTime + endTime);
            }

            _activeAudioSources.Add(sound.Identifier, soundSource);
            soundPromise.Resolve(sound);

            // A looping effect is never cleaned up here; it stays active until FadeOut removes it.
            if (looping)
            {
               promiseTimer.Stop();
            }
            else
            {
               // The extra 0.2 s lets the clip finish before cleanup. Only the AudioSource
               // component is destroyed, because the GameObject is shared with other effects.
               promiseTimer.WaitFor(audioClip.length + 0.2f).Then(() => promiseTimer.Stop()).Done(() =>
               {
                  if (_activeAudioSources.ContainsKey(sound.Identifier))
                  {
                     _activeAudioSources.Remove(sound.Identifier);
                  }

                  UnityEngine.Object.Destroy(soundSource);
               });
            }
         });

         return soundPromise;
      }

      /// <summary>
      /// Positional variant: each effect gets its own GameObject at worldPosition, with linear
      /// volume rolloff between minDistance and maxDistance.
      /// </summary>
      public IPromise<Sound> PlayEffect(AudioClip audioClip, Vector3 worldPosition, float randomPitchRange = 0f, float startTime = 0f, float endTime = 0f, float spatialBlend = 1f,
         float minDistance = 5f, float maxDistance = 100f, bool looping = false)
      {
         var soundPromise = new Promise<Sound>();
         Sound sound = new Sound(audioClip.name, AudioMixerGroup.FX, audioClip.length);
         PromiseTimer promiseTimer = new PromiseTimer();
         promiseTimer.Run();

         promiseTimer.WaitUntil(timeData => { return _soundProvider.IsDone && _audioMixer != null; }).Done(() =>
         {
            GameObject soundGo = new GameObject("SoundEffectInstance");
            soundGo.transform.position = worldPosition;

            AudioSource soundSource = soundGo.AddComponent<AudioSource>();
            soundSource.dopplerLevel = 0;
            soundSource.loop = looping;
            soundSource.spatialBlend = spatialBlend; //3D
            soundSource.minDistance = minDistance;
            soundSource.maxDistance = maxDistance;
            soundSource.rolloffMode = AudioRolloffMode.Linear;
            soundSource.outputAudioMixerGroup = _audioMixer.FindMatchingGroups(AudioMixerGroup.FX.ToString()).FirstOrDefault();
            soundSource.clip = audioClip;
            soundSource.pitch = UnityEngine.Random.Range(soundSource.pitch - randomPitchRange, soundSource.pitch + randomPitchRange);
            soundSource.Play();

            if (startTime > 0f)
            {
               soundSource.time = startTime;
            }

            if (endTime > 0f && endTime > startTime)
            {
               soundSource.SetScheduledEndTime(AudioSettings.dspTime + endTime);
            }

            _activeAudioSources.Add(sound.Identifier, soundSource);
            soundPromise.Resolve(sound);

            if (looping)
            {
               promiseTimer.Stop();
            }
            else
            {
               // Here the whole per-effect GameObject is destroyed once the clip length plus 0.2 s
               // has passed.
               promiseTimer.WaitFor(audioClip.length + 0.2f).Then(() => promiseTimer.Stop()).Done(() =>
               {
                  if (_activeAudioSources.ContainsKey(sound.Identifier))
                  {
                     _activeAudioSources.Remove(sound.Identifier);
                  }

                  UnityEngine.Object.Destroy(soundGo);
               });
            }
         });

         return soundPromise;
      }

      /// <summary>
      /// Throws if the sound has finished, has been faded out, or its PlayEffect wait has not yet
      /// completed.
      /// </summary>
      public void SetVolume(Sound sound, float volume)
      {
         if (_activeAudioSources.TryGetValue(sound.Identifier, out AudioSource audioSource))
         {
            audioSource.volume = volume;
         }
         else
         {
            throw new ArgumentOutOfRangeException($"Sound with identifier: {sound.Identifier} is not active!");
         }
      }

      /// <summary>
      /// Throws under the same conditions as SetVolume when the identifier is not in the active
      /// table.
      /// </summary>
      public void SetPlaybackTime(Sound sound, float time)
      {
         if (_activeAudioSources.TryGetValue(sound.Identifier, out AudioSource audioSource))
         {
            audioSource.time = time;
         }
         else
         {
            throw new ArgumentOutOfRangeException($"Sound with identifier: {sound.Identifier} is not active!");
         }
      }

      /// <summary>
      /// Starts a fade now if playback has already reached startFadeOutTime; otherwise it polls the
      /// source's time until it does. An unknown identifier rejects the promise instead of
      /// throwing.
      /// </summary>
      public IPromise FadeOut(Sound soundToFadeOut, float fadeOutDuration = 1.0f, float startFadeOutTime = 0.0f)
      {
         var fadeOutPromise = new Promise();

         if (_activeAudioSources.TryGetValue(soundToFadeOut.Identifier, out AudioSource audioSource))
         {
            // For example, with startFadeOutTime 3 and the source at 1.5 s, the else branch waits
            // about 1.5 s before fading.
            if (audioSource.time >= startFadeOutTime)
            {
               FadeOutNow(soundToFadeOut, audioSource, fadeOutDuration).Done(() =>
               {
                  fadeOutPromise.Resolve();
               });
            }
            else
            {
               var promiseTimer = new PromiseTimer().Run();

               promiseTimer.WaitUntil(timeData => { return audioSource.time >= startFadeOutTime; }).Then(() => promiseTimer.Stop()).Then(() =>
               {
                  return FadeOutNow(soundToFadeOut, audioSource, fadeOutDuration);
               }).Done(() =>
               {
                  fadeOutPromise.Resolve();
               });
            }
         }
         else
         {
            fadeOutPromise.Reject(new ArgumentOutOfRangeException($"Sound with identifier: {soundToFadeOut.Identifier} is not active!"));
         }

         return fadeOutPromise;
      }

      /// <summary>
      /// Registers the source for ControlMusic to fade. After the duration plus 0.1 s, it removes
      /// the source from both tables, destroys the AudioSource component and resolves.
      /// </summary>
      private IPromise FadeOutNow(Sound soundToFadeOut, AudioSource audioSource, float fadeOutDuration)
      {
         var fadeOutPromise = new Promise();

         // A second fade on the same source keeps the first duration and start volume instead of
         // throwing on a duplicate key.
         if (!_audioSourcesToFadeOut.ContainsKey(audioSource))
         {
            _audioSourcesToFadeOut.Add(audioSource, new Tuple<float, float>(fadeOutDuration, audioSource.volume));
         }

         var promiseTimer = new PromiseTimer().Run();
         promiseTimer.WaitFor(fadeOutDuration + 0.1f).Then(() => promiseTimer.Stop()).Done(() =>
         {
            _audioSourcesToFadeOut.Remove(audioSource);
            if (_activeAudioSources.ContainsKey(soundToFadeOut.Identifier))
            {
               _activeAudioSources.Remove(soundToFadeOut.Identifier);
            }

            UnityEngine.Object.Destroy(audioSource);
            fadeOutPromise.Resolve();
         });

         return fadeOutPromise;
      }

      public void Tick()
      {
         ControlMusic();
      }

      /// <summary>
      /// Runs each frame from Tick. It advances any music crossfade and lowers the volume of every
      /// source being faded out.
      /// </summary>
      private void ControlMusic()
      {
         if (_switchMusic)
         {
            if (_mainMusicStartVolume.HasValue == false)
            {
               _mainMusicStartVolume = _mainMusicAudioSource.volume;
            }

            // Over 2 s of _switchTime the main source goes from its start volume to 0 and the
            // secondary from 0 to 1; at _switchTime 1 with start volume 0.6, main is 0.3 and
            // secondary 0.5.
            _mainMusicAudioSource.volume = Mathf.Lerp(_mainMusicStartVolume.Value, 0f, _switchTime / 2.0f);
            _secondaryMusicAudioSource.volume = Mathf.Lerp(0f, 1f, _switchTime / 2.0f);
            _switchTime += _time.DeltaTime;

            // Mathf.Lerp clamps its factor to 1, so this holds on the first frame where
            // _switchTime has reached 2. The roles then swap, and the next crossfade targets the
            // now-silent former main source.
            if (_secondaryMusicAudioSource.volume >= 1f && _mainMusicAudioSource.volume <= 0)
            {
               _secondaryMusicAudioSource.volume = 1f;
               _mainMusicAudioSource.volume = 0f;
               var oldMain = _mainMusicAudioSource;
               _mainMusicAudioSource = _secondaryMusicAudioSource;
               _secondaryMusicAudioSource = oldMain;
               _mainMusicStartVolume = null;
               _switchMusic = false;
               _switchTime = 0f;
            }
         }

         if (_audioSourcesToFadeOut.Count > 0)
         {
            foreach (var audioSource in _audioSourcesToFadeOut)
            {
               // The step is proportional to the start volume, so the fade is linear and reaches 0
               // at the set duration; a volume of 0.8 over 2 s drops by 0.4 per second.
               audioSource.Key.volume -= (_time.DeltaTime * audioSource.Value.Item2) / audioSource.Value.Item1;
            }
         }
      }

      /// <summary>
      /// Loads the mixer asynchronously from the sound asset bundle and polls until the request is
      /// done. If the loaded asset is not an AudioMixer, _audioMixer stays null and every wait that
      /// checks it keeps waiting.
      /// </summary>
      private void SetupAudioMixer()
      {
         PromiseTimer promiseTimer = new PromiseTimer();
         AssetBundleProvider.Sounds().Done(assetBundle =>
         {
            var request = assetBundle.LoadAssetAsync("IxnovioAudioMixer");
            promiseTimer.Run();
            promiseTimer.WaitUntil(timeData =>
            {
               return request.isDone;
            }).Then(() => promiseTimer.Stop()).Done(() =>
            {
               _audioMixer = request.asset as AudioMixer;
               // Self-assignment reruns the setters now that the mixer exists, pushing the stored
               // settings into the mixer.
               EffectsEnabled = EffectsEnabled;
               MusicEnabled = MusicEnabled;
               SetupMusicAudioSource();
            });
         });
      }

      /// <summary>
      /// Both music sources live on one "Music" object, loop, play in 2D and are routed to the
      /// Music mixer group; priority 256 is the lowest Unity priority.
      /// </summary>
      private void SetupMusicAudioSource()
      {
         PromiseTimer promiseTimer = new PromiseTimer();
         promiseTimer.Run();

         promiseTimer.WaitUntil(timeData =>
         {
            return _audioMixer != null;
         }).Then(() => promiseTimer.Stop()).Done(() =>
         {
            GameObject musicGo = new GameObject("Music");
            musicGo.transform.position = new Vector3(0, 0, 0);

            _mainMusicAudioSource = musicGo.AddComponent<AudioSource>();
            _mainMusicAudioSource.priority = 256;
            _mainMusicAudioSource.loop = true;
            _mainMusicAudioSource.spatialBlend = 0f; //2D
            _mainMusicAudioSource.outputAudioMixerGroup = _audioMixer.FindMatchingGroups(AudioMixerGroup.Music.ToString()).FirstOrDefault();

            _secondaryMusicAudioSource = musicGo.AddComponent<AudioSource>();
            _secondaryMusicAudioSource.priority = 256;
            _secondaryMusicAudioSource.loop = true;
            _secondaryMusicAudioSource.spatialBlend = 0f; //2D
            _secondaryMusicAudioSource.outputAudioMixerGroup = _audioMixer.FindMatchingGroups(AudioMixerGroup.Music.ToString()).FirstOrDefault();
         });
      }
   }
}
