/*
 * Shows a range circle around a defensive building while it is selected. On selection, the target
 * size is the building size plus the defense range for the current level. The circle prefab is
 * created under the building on first use, or reactivated, and then grows over 0.2 through the
 * count lerp controller. On unselection it shrinks toward zero and is deactivated when the shrink
 * finishes. Each animation callback applies scale only while the selection state still matches its
 * own direction.
 */
using RSG;
using Ixnovio.Api.Poco;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
   public class BuildingWithRadiusController : DefaultBaseBuildingController
   {
      #region DI
      
      private BuildingWithRadiusControllerOptions _buildingWithRadiusControllerOptions;
      
      [Inject]
      public void InjectBuildingWithRadiusController(BuildingWithRadiusControllerOptions buildingWithRadiusControllerOptions)
      {
         _buildingWithRadiusControllerOptions = buildingWithRadiusControllerOptions;
      }

      #endregion
      
      #region Private Fields

      private GameObject _rangeRadius;

      /// <summary>
      /// Target scale for the shrink animation.
      /// </summary>
      private const decimal _rangeRadiusMinSize = 0.0m;
      
      /// <summary>
      /// Recomputed on each selection, so this initial value holds only until the first selection.
      /// </summary>
      private decimal _rangeRadiusMaxSize = 0.5m;
      
      #endregion
      
      #region Overriden Methods
      
      public override void OnBuildingSelected()
      {
         base.OnBuildingSelected();
         // Level 0 uses the range for level 1. If the dictionary has no entry, range stays 0 and
         // the circle covers just the building size. For example, size 3 with range 5 gives a
         // target of 8.
         ParcelBuilding.DefenseTargetRange.TryGetValue(ParcelBuilding.BuildingLevel == 0 ? 1 : ParcelBuilding.BuildingLevel, out float range);
         _rangeRadiusMaxSize = (decimal) ParcelBuilding.BuildingSize + (decimal) range;
         DisplayRadius();
      }

      public override void OnBuildingUnselected()
      {
         base.OnBuildingUnselected();
         HideRadius();
      }
      
      #endregion
      
      #region Private Methods

      private void DisplayRadius()
      {
         if (_rangeRadius == null)
         {

            _rangeRadius = Instantiate(_buildingWithRadiusControllerOptions.DefenseRadiusPrefab);
            _rangeRadius.transform.SetParent(GameObject.transform);
            _rangeRadius.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
            _rangeRadius.transform.localPosition = new Vector3(0, 0.2f, 0);
            // The circle starts at zero scale so the first animation grows it from nothing.
            _rangeRadius.transform.localScale = new Vector3(0, 0, 0);
         }
         else if (!_rangeRadius.activeSelf)
         {
            _rangeRadius.SetActive(true);
         }
         
         // The animation starts from the current X scale. If the building is reselected during a
         // shrink, the circle grows from that size instead of jumping.
         _countLerpController.CountTo(
            val =>
            {
               if (_isSelected)
               {
                  var scale = (float) val;
                  if (_rangeRadius != null)
                  {
                     _rangeRadius.transform.localScale = new Vector3(scale, scale, scale);
                  }
               }
            },
            (decimal) _rangeRadius.transform.localScale.x,
            _rangeRadiusMaxSize,
            0.2f);
      } 
      
      
      
      private void HideRadius()
      {
         if (_rangeRadius != null)
         {
            _countLerpController.CountTo(
               val =>
               {
                  // A shrink still running after reselection stops writing scale, so it cannot
                  // fight the grow animation.
                  if (!_isSelected)
                  {
                     var scale = (float) val;
                     if (_rangeRadius != null)
                     {
                        _rangeRadius.transform.localScale = new Vector3(scale, scale, scale);
                     }
                  }
               },
               (decimal) _rangeRadius.transform.localScale.x,
               _rangeRadiusMinSize,
               0.2f).Done(
               () =>
               {
                  if (!_isSelected)
                  {
                     // The check uses a threshold instead of exact zero to allow for lerp
                     // rounding. The selection check keeps a circle visible if it was reselected
                     // mid-shrink.
                     if (_rangeRadius.transform.localScale.x < 0.1f)
                     {
                        _rangeRadius.SetActive(false);
                     }
                  }
               });
         }
      }
      #endregion
   }
}
