/*
 * Drives a particle effect on a barracks building while units are being recruited. Lists of
 * recruiting units come from the army provider, either pushed through the change event subscribed
 * at injection or pulled in UpdateModel. On the player's own base, a non-empty list records the
 * latest finish time and starts the effect, and an empty list stops it. Update checks the clock
 * each frame and stops the effect once that finish time has passed. The effect instance is created
 * on first use and replayed after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Time;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
   public class BarracksBuildingController : DefaultBaseBuildingController
   {
      #region DI

      private IArmyProvider _armyProvider;

      private BarracksButtonViewModel _barracksButtonViewModel;
      
      [Inject]
      public void BarracksBuildingControllerInject(IArmyProvider armyProvider, BarracksButtonViewModel barracksButtonViewModel)
      {
         _armyProvider = armyProvider;
         // The handler is unsubscribed in OnDestroy, so the provider stops calling into this
         // controller after it is destroyed.
         _armyProvider.OnRecruitingBarrackUnitsChanged += SetupRecruitingEffect;
         _barracksButtonViewModel = barracksButtonViewModel;
      }

      #endregion
      
      #region Private Fields

      private ParticleSystem _recruitingEffect;
      
      private bool _isCurrentlyRecruiting;
      
      private DateTime _recruitingFinishedTime;

      #endregion
      
      #region Overriden Methods
      
      protected override void Update()
      {
         base.Update();
         // The flag makes the stop run once per recruiting period instead of on every frame after
         // the finish time.
         if (IxnovioTime.UtcNow > _recruitingFinishedTime && _isCurrentlyRecruiting)
         {
            _isCurrentlyRecruiting = false;
            DisableRecruitingEffect();
         }
      }

      protected override void OnDestroy()
      {
         base.OnDestroy();
         if (_armyProvider != null)
         {
            _armyProvider.OnRecruitingBarrackUnitsChanged -= SetupRecruitingEffect;
         }
      }

      public override void UpdateModel()
      {
         base.UpdateModel();
         
         _armyProvider.GetRecruitingBarrackUnits().Done(SetupRecruitingEffect);
      }
      
      protected override void UpgradeCompleteEffect()
      {
         base.UpgradeCompleteEffect();
         _barracksButtonViewModel.BarracksButtonActive = true;
      }
      
      #endregion

      #region Private methods

      private void SetupRecruitingEffect(IEnumerable<BarrackUnit> units)
      {
         // Lists for any other base are ignored and leave the current effect state unchanged.
         if (_baseProvider.LoadedBaseInfo.IsPlayers)
         {
            if (units.Any())
            {
               // The effect lasts until the last unit is ready. For units available 30 s and 90 s
               // from now, the finish time is the 90 s one.
               _recruitingFinishedTime = units.Max(unit => unit.AvailableAfter);
               EnableRecruitingEffect();
               _isCurrentlyRecruiting = true;
            }
            else
            {
               DisableRecruitingEffect();
            }
         }
      }

      private void DisableRecruitingEffect()
      {
         if (_recruitingEffect != null)
         {
            _recruitingEffect.Stop();
         }
      }

      private void EnableRecruitingEffect()
      {
         if (_recruitingEffect == null)
         {
             // The prefab is loaded asynchronously and instantiated under this building when the
             // promise resolves. Calls made after the instance is stored only replay it.
             _vfxProvider.BuildingRecruitingEffect().Done(
                recruitingEffect =>
                {
                   var instance = UnityEngine.Object.Instantiate(recruitingEffect, transform);
                   _recruitingEffect = instance.GetComponentInChildren<ParticleSystem>();
                   // The scale is the same on all axes: half the building size. For example, size
                   // 4 gives a scale of 2.
                   _recruitingEffect.transform.localScale = new Vector3((float)ParcelBuilding.BuildingSize / 2f, (float)ParcelBuilding.BuildingSize / 2f,
                      (float)ParcelBuilding.BuildingSize / 2f);
                   _recruitingEffect.Play();
                });
         }
         else
         {
            _recruitingEffect.Play();
         }
      }
      
      #endregion
   }
}
