/*
 * Serializable set of music clips; BattleMusic is an array, while every other field holds one
 * clip.
 */
using System;
using UnityEngine;

namespace Ixnovio.Mobile.Sounds
{
   [Serializable]
   public class SoundsMusic
   {
      public AudioClip MainMusic;
      public AudioClip[] BattleMusic;
      public AudioClip PlayerBaseMusic;
      public AudioClip MapMusic;
      public AudioClip ScoutMusic;
      public AudioClip CardDealerMusic;
      public AudioClip VictoryBattleMusic;
      public AudioClip DefeatBattleMusic;
      public AudioClip OutpostLootingMusic;
   }
}
