/*
 * Serializable container for three arrays of building projectile audio clips.
 */
using System;
using UnityEngine;

namespace Ixnovio.Mobile.Sounds
{
   [Serializable]
   public class SoundsBuilding
   {
      public AudioClip[] ProjectileLaunchSounds;
      public AudioClip[] ProjectileTravelSounds;
      public AudioClip[] ProjectileDamageSounds;
   }
}
