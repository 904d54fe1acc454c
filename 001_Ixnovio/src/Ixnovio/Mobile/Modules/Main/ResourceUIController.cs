/*
 * Plays an effect that flies resource particles toward the Gold, Wood or Stone destination object
 * set in the inspector. Setting ResourceType loads a matching mover prefab from the models asset
 * bundle and picks the destination. ExectuteEffects then hands both to UI_VFX_FromTo. Awake
 * applies the inspector default.
 */
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    public class ResourceUIController : MonoBehaviour
    {
        public GameObject GoldDestination;
        public GameObject WoodDestination;
        public GameObject StoneDestination;

        private GameObject _destination;
        [Tooltip("Number of particles to release")] public int Amount;

        [Tooltip("Time between each particle in seconds")]
        public float TimeBetween;

        [Tooltip("Time it takes for particle to reach destination in seconds")]
        public float TravelTime;

        public ResourceEffectEnum ResourceTypeDefault;

        private UI_VFX_FromTo _resourceMover;


        private ItemTypeEnum _resourceType;

        public ItemTypeEnum ResourceType
        {
            get { return _resourceType; }
            set
            {
                // Only Gold, Wood and Stone are accepted; any other value, None included, is
                // ignored and the previous type stays.
                if (value != ItemTypeEnum.Gold && value != ItemTypeEnum.Wood && value != ItemTypeEnum.Stone)
                {
                    return;
                }

                // An unchanged type returns early, so the mover prefab is not destroyed and
                // reloaded.
                if (_resourceType == value)
                {
                    return;
                }

                _resourceType = value;
                SetResourceMover();
                SetDestination();
            }
        }
        
        void Awake()
        {
            // The cast converts by underlying number, so the default takes effect only if that
            // number is an ItemTypeEnum Gold, Wood or Stone.
            ResourceType = (ItemTypeEnum) ResourceTypeDefault;
        }

        private void SetResourceMover()
        {
            // The old mover is destroyed before the new one loads, and the field stays null until
            // the promise resolves, so ExectuteEffects does nothing in between.
            if (_resourceMover != null)
            {
                Destroy(_resourceMover.gameObject);
                _resourceMover = null;
            }

            // Loads the prefab named after the type, e.g. Gold gives GoldUIMover. It places the
            // prefab at this object's local origin and keeps the UI_VFX_FromTo found in its
            // children.
            AssetBundleProvider
                .Models()
                .Then(assetBundle => assetBundle.FetchAsset<GameObject>($"{ResourceType}UIMover"))
                .Done(uiMover =>
                {
                    var newMover = Instantiate(uiMover, transform);
                    newMover.transform.localPosition = Vector3.zero;
                    _resourceMover = newMover.GetComponentInChildren<UI_VFX_FromTo>();
                });
        }
        
        private void SetDestination()
        {
            // If the matching destination field is unassigned, _destination keeps its previous
            // value.
            if (ResourceType == ItemTypeEnum.Gold && GoldDestination != null)
            {
                _destination = GoldDestination;
            }
            else if (ResourceType == ItemTypeEnum.Wood && WoodDestination != null)
            {
                _destination = WoodDestination;
            }
            else if (ResourceType == ItemTypeEnum.Stone && StoneDestination != null)
            {
                _destination = StoneDestination;
            }
        }

        public void ExectuteEffects()
        {
            // Nothing plays until the mover has loaded and a destination is set.
            if (_resourceMover == null || ResourceType == ItemTypeEnum.None ||
                _destination == null)
            {
                return;
            }

            _resourceMover.FromTo(_destination, Amount, TimeBetween, TravelTime);
        }

        public enum ResourceEffectEnum
        {
            None,
            Gold,
            Wood,
            Stone
        }
    }
}
