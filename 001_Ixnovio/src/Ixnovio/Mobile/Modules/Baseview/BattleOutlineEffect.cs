/*
 * Draws an animated outline flat on the ground around a building during battle. AttachToBuilding
 * places it at the building's X/Z just above the ground and parents it to the viewer's ground. It
 * then lays the outline flat and sizes it to the building footprint plus a border one spot wide.
 * FadeOut fires the animator's fade trigger.
 */
using UnityEngine;
using UnityEngine.Experimental.UIElements;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class BattleOutlineEffect : MonoBehaviour
    {
        private IBaseViewer _baseViewer;
        private Animator _animator;

        /// <summary>
        /// World size of one grid spot; the outline's side length is this value times the building
        /// size in spots.
        /// </summary>
        private const float _singleGridSpotSize = 6.66667f;

        public SpriteRenderer SpriteRenderer { get; private set; }
        public Color Color
        {
            get { return SpriteRenderer.color; }
            set { SpriteRenderer.color = value; }
        }

        [Inject]
        public void BattleOutlineEffectInject(IBaseViewer baseViewer)
        {
            _baseViewer = baseViewer;
        }

        private void Awake()
        {
            SpriteRenderer = GetComponent<SpriteRenderer>();
            _animator = GetComponent<Animator>();
        }

        public void FadeOut()
        {
            _animator.SetTrigger("FadeOut");
        }

        public void AttachToBuilding(IBaseBuildingController baseBuildingController)
        {
            transform.position = new Vector3(
                baseBuildingController.GameObject.transform.position.x,
                0.1f,
                baseBuildingController.GameObject.transform.position.z);

            // Adds one spot on each side so the outline frames the building. Example: size 3 gives
            // 5 × 6.66667 ≈ 33.33.
            var baseBuildingSize = baseBuildingController.ParcelBuilding.BuildingSize + 2;

            float overlayOutlineSize = _singleGridSpotSize * baseBuildingSize;

            // Scale and rotation are set after parenting, so they are relative to the ground
            // transform; the 90° X rotation lays the sprite flat.
            transform.SetParent(_baseViewer.Ground);

            transform.localScale = new Vector3(overlayOutlineSize,overlayOutlineSize,1);
            transform.localRotation = Quaternion.Euler(new Vector3(90,0,0));
        }

        public class Factory : Factory<BattleOutlineEffect>
        {
        }
    }
}
