/*
 * Serializable holder for the game's effect clips, one AudioClip per named event, covering
 * construction, resource collection, buttons, stars, cards, completion events, chests and
 * outposts. Marking it [Serializable] lets Unity serialize these public fields wherever an
 * instance is stored in a serialized field, so each clip can be assigned in the inspector. Any
 * field left unassigned stays null.
 */
using System;
using UnityEngine;

namespace Ixnovio.Mobile.Sounds
{
   [Serializable]
   public class SoundsEffects
   {
      public AudioClip ConstructionSounds;
      public AudioClip GoldCollectSound;
      public AudioClip WoodCollectSound;
      public AudioClip StoneCollectSound;
      public AudioClip DefaultButtonSound;
      public AudioClip StartupChime;
      public AudioClip CitizenCollectionChime;
      public AudioClip MoveBuildingSound;
      public AudioClip StarBannerWhooshSound;
      public AudioClip StarFlyingSound;
      public AudioClip StarSettleSound;
      public AudioClip CardShuffleSound;
      public AudioClip CardAcquiredSound;
      public AudioClip EnterCardDealerShopSound;
      public AudioClip CardDealerDisappearingSound;
      public AudioClip BuildingCompleteSound;
      public AudioClip BuildingDestructionSound;
      public AudioClip ResearchCompleteSound;
      public AudioClip TrainingCompleteSound;
      public AudioClip ChestOpeningSound;
      public AudioClip OutpostLootingButtonSound;
      public AudioClip OutpostShieldActivateSound;
      public AudioClip OutpostZoomIn;
      public AudioClip OutpostZoomOut;
   }
}
