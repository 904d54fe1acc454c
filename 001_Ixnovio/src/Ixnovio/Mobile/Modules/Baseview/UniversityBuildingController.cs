/*
 * Shows research state on the university building. Injection subscribes to the university
 * provider's research-changed and research-finished events. Each model update also asks the
 * provider for the current item, starting a research particle effect on the player's base or
 * stopping the effect when the query fails. When research finishes, the effect stops and, on the
 * player's base, a sound and a timed completion message play, with the finish handler detached
 * until the message is done.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Sounds;
using UnityEngine;
using Zenject;
namespace Ixnovio.Mobile.Modules.Baseview
{
    public class UniversityBuildingController : DefaultBaseBuildingController
    {
        private IUniversityProvider _universityProvider;
        private ParticleSystem _researchEffect;
        
        /// <summary>
        /// The handlers are added at injection and removed when this controller is destroyed.
        /// </summary>
        [Inject]
        public void UniversityBuildingControllerInject(IUniversityProvider universityProvider)
        {
            _universityProvider = universityProvider;
            _universityProvider.OnCurrentResearchItemChanged += BeginResearchEffect;
            _universityProvider.OnCurrentResearchItemFinishResearching += DisableResearchEffect;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Checks for null because OnDestroy can run on an instance that was never injected.
            if (_universityProvider != null)
            {
                _universityProvider.OnCurrentResearchItemChanged -= BeginResearchEffect;
                _universityProvider.OnCurrentResearchItemFinishResearching -= DisableResearchEffect;
            }
        }
        public override void UpdateModel()
        {
            base.UpdateModel();
            _universityProvider.GetCurrentResearchItem().Done(
                item =>
                {
                    BeginResearchEffect(item);
                },
                ex => {
                    // A failed query passes null, which stops the effect without sound or message.
                    DisableResearchEffect(null);
                }
            );
        }
        
        private void DisableResearchEffect(ResearchItem newResearchItem)
        {
            // Detached while the completion feedback runs, so further finish events are ignored
            // until it ends; the branches below attach it again when done.
            _universityProvider.OnCurrentResearchItemFinishResearching -= DisableResearchEffect;
            if (_researchEffect != null)
            {
                _researchEffect.Stop();
            }
            // Sound and message are only for a real item on the player's own base; a null item, as
            // UpdateModel sends on failure, only stops the effect.
            if (newResearchItem != null && _baseProvider.LoadedBase.IsPlayers)
            {
                _soundProvider.SoundsEffects.Done(soundEffects => {
                        _soundService.PlayEffect(soundEffects.ResearchCompleteSound);
                    }
                );
                string buildingName = "Research";
                // Looks up the item type's display text, then the BuildingComplete format string,
                // and fills its {0} with that name, e.g. a format "{0} done" with name X gives "X
                // done"; the message shows for 1.5 seconds.
                _textProvider.GetText(newResearchItem.ItemType.ToString()).Then(
                    name => {
                        buildingName = name;
                        return _textProvider.GetText("BuildingComplete");
                    }
                ).Then(
                    details => {
                        return _dialogService.ShowText(string.Format(details, buildingName), 1.5f);
                    }
                ).Done(() => {
                    _universityProvider.OnCurrentResearchItemFinishResearching += DisableResearchEffect;
                },
                ex => {
                    // If either text lookup or the dialog fails, a fixed message is shown instead
                    // before the handler is attached again.
                    _dialogService.ShowText("Research Complete", 1.5f).Done(() => {
                        _universityProvider.OnCurrentResearchItemFinishResearching += DisableResearchEffect;
                    });
                });
            }
            else
            {
                _universityProvider.OnCurrentResearchItemFinishResearching += DisableResearchEffect;
                
            }
        }
        private void BeginResearchEffect(ResearchItem newResearchItem)
        {
            // No effect without an item or when the loaded base is not the player's.
            if ((newResearchItem == null || !_baseProvider.LoadedBaseInfo.IsPlayers))
            {
                return;
            }
            _vfxProvider.BuildingResearchingEffect().Done(researchEffect =>
            {
                // Stops the previous effect so only the newest one plays.
                if(_researchEffect != null)
                {
                    _researchEffect.Stop();
                }
                
                GameObject newResearchEffect = Instantiate(researchEffect, (transform));

                _researchEffect = newResearchEffect.GetComponentInChildren<ParticleSystem>();

                // Half the building size on each axis, e.g. size 2 gives 1.
                _researchEffect.transform.localScale = new Vector3(
                    (float)ParcelBuilding.BuildingSize / 2.0f,
                    (float)ParcelBuilding.BuildingSize / 2.0f,
                    (float)ParcelBuilding.BuildingSize / 2.0f);

                _researchEffect.Play();
                
            });
        }
        
    }
}
