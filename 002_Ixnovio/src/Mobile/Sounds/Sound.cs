/*
 * Holds one playable sound's name, mixer group and clip length; the constructor gives each
 * instance a new Guid, so two sounds with equal fields still differ by Identifier.
 */
using System;
using UnityEngine.Audio;

namespace Ixnovio.Mobile.Sounds
{
  public struct Sound
  {
    public Sound(string soundName, AudioMixerGroup audioMixerGroup, float clipLength)
    {
      Identifier = Guid.NewGuid();
      SoundName = soundName;
      AudioMixerGroup = audioMixerGroup;
      ClipLength = clipLength;
    }

    public Guid Identifier { get; private set; }

    public string SoundName { get; private set; }

    public float ClipLength { get; private set; }

    public AudioMixerGroup AudioMixerGroup { get; private set; }
  }
}
