/*
 * Serializable container for four arrays of unit audio clips.
 */
using System;
using UnityEngine;

namespace Ixnovio.Mobile.Sounds
{
   [Serializable]
   public class SoundsUnit
   {
      public AudioClip[] PlacedSounds;
      public AudioClip[] HurtSounds;
      public AudioClip[] AttackSounds;
      public AudioClip[] MovementSounds;
   }
}
