/*
 * Lets static callers reach the injected sound services and turns a "Property.Field" sound name
 * into an AudioClip. The constructor stores the instance in a static field, so both static methods
 * work only after the container has built this handler. SoundProviderSoundNameToAudioClip splits
 * the name at its last period and uses reflection to find a matching IPromise<T> property on
 * ISoundProvider. It subscribes to that promise, then reads the named field from the resolved
 * object. It resolves its own promise with the clip it finds, or rejects it.
 */
using RSG;
using System;
using System.Reflection;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;


public class EventSoundHandler : IInitializable
{
    /// <summary>
    /// Set by the constructor and read by both static methods; before construction it is null, and
    /// if several instances were built the last one would win.
    /// </summary>
    private static EventSoundHandler _instance;
    
    private readonly ISoundProvider _soundProvider;
    private readonly ISoundService _soundService;
    
    [Inject]
    public EventSoundHandler(
        ISoundProvider soundProvider,
        ISoundService soundService)
    {
        _soundProvider = soundProvider;
        _soundService = soundService;
        _instance = this;
    }
    
    /// <summary>
    /// Has no body; the installer binds this class only as IInitializable, which is what makes the
    /// container construct it and so set _instance.
    /// </summary>
    public void Initialize()
    {
    }

    public static void PlayEffect(AudioClip audioClip, float randomPitchRange)
    {
        // Every call through this helper passes 0, 0 and false for the remaining PlayEffect
        // arguments, so only the clip and pitch range vary.
        _instance._soundService.PlayEffect(audioClip, randomPitchRange, 0, 0, false);
    }

    /// <summary>
    /// The returned promise settles only from inside the Done callback, so if no property matches
    /// it is returned unsettled; a name with no period makes LastIndexOf return -1 and Substring(0,
    /// -1) throw.
    /// </summary>
    public static IPromise<AudioClip> SoundProviderSoundNameToAudioClip(string soundProviderSoundName, int indexToUse)
    {
        var soundClipPromise = new Promise<AudioClip>();
        var viewEventNeedleIndex = soundProviderSoundName.LastIndexOf('.');
        var isoundProviderType = typeof(ISoundProvider);
        // Example: "Effects.UI.Click" gives memberEndName "Effects.UI" and memberName "Click",
        // because only the last period splits.
        var memberEndName = soundProviderSoundName.Substring(0, viewEventNeedleIndex);
        var memberName = soundProviderSoundName.Substring(viewEventNeedleIndex + 1);
        foreach (var propertyInfo in isoundProviderType.GetProperties())
        {
            // A property qualifies only if its name equals the text before the last period and its
            // type is constructed from IPromise<>.
            if (propertyInfo.Name == memberEndName && propertyInfo.PropertyType.IsGenericType &&
                propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(IPromise<>) &&
                propertyInfo.PropertyType.GenericTypeArguments.Length > 0)
            {
                // We find the promise class we need to materialize
                var promiseGenericType = propertyInfo.PropertyType.GenericTypeArguments[0];
                // We find our promise object we want to materialize inorder to get the Asset Clip
                var promiseObj = propertyInfo.GetValue(_instance._soundProvider);
                // We use the Done functionality where all the promises resolve because we want to return a sound Effect
                var doneMethodInfo = promiseObj.GetType().GetMethod("Done", new [] {typeof(Action<object>)});
                // We finally invoke the Done method on the promiseObj with the lamda expression that returns value gotten from the promise
                doneMethodInfo.Invoke(promiseObj, new object[]{(Action<object>)(obj =>
                    {
                        // GetField(string) looks only at public fields of the promised type T,
                        // matched by the text after the last period.
                        var fieldInfo = promiseGenericType.GetField(memberName);
                        var fieldObj = fieldInfo.GetValue(obj);
                        AudioClip desiredAudioClip = null;
                        // Array fields are clamped rather than indexed blindly: with three clips,
                        // index 5 picks element 2, index -1 picks element 0, and an empty array
                        // leaves the clip null.
                        if (fieldInfo.FieldType.IsArray)
                        {
                            var audioArrayObj = fieldObj as AudioClip[];
                            if (audioArrayObj.Length > 0)
                            {
                                if (indexToUse > audioArrayObj.Length - 1)
                                {
                                    desiredAudioClip = audioArrayObj[audioArrayObj.Length - 1];
                                }
                                else if (indexToUse < 0)
                                {
                                    desiredAudioClip = audioArrayObj[0];
                                }
                                else
                                {
                                    desiredAudioClip = audioArrayObj[indexToUse];
                                }
                            }
                                
                        }
                        else
                        {
                            var audioClip = fieldObj as AudioClip;
                            desiredAudioClip = audioClip;
                        }

                        // A null clip, whether from an empty array or an unset or non-AudioClip
                        // field, becomes a rejection that names the full sound name.
                        if (desiredAudioClip != null)
                        {
                            soundClipPromise.Resolve(desiredAudioClip);
                        }
                        else
                        {
                            soundClipPromise.Reject(new System.Exception(string.Format("{0} does not exsist!", soundProviderSoundName)));
                        }
                    })
                });

                // Only the first matching property is used.
                break;
            }
        }
        
        // Done may run its callback at once if the provider's promise has already settled, so the
        // result can be resolved or rejected here, or it can settle later.
        return soundClipPromise;
    }
}
