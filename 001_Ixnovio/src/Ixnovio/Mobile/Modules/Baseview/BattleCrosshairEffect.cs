/*
 * Shows a crosshair sprite over a battle target and keeps it turned toward the base-view camera.
 * Awake makes sure a SpriteRenderer exists, loads the crosshair sprite from the UI bundle's
 * foreground sheet and applies a fixed scale of 2.5. Update re-aims the sprite every frame.
 */
using RSG;
using UnityEngine;
using UnityEngine.Experimental.UIElements;
using Zenject;
using System.Linq;
using Ixnovio.Common;
using Ixnovio.Extensions;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BattleCrosshairEffect : MonoBehaviour
    {
        private IBaseViewer _baseViewer;
        private BaseViewCamera _baseViewCamera;
        private SpriteRenderer _spriteRenderer;

        [Inject]
        public void Inject(IBaseViewer baseViewer, BaseViewCamera baseViewCamera)
        {
            _baseViewer = baseViewer;
            _baseViewCamera = baseViewCamera;
        }

        private void Awake()
        {
             _spriteRenderer = GetComponent<SpriteRenderer>();

            // Adds a renderer when the object has none, so the sprite assignment below always has
            // a target.
            if (_spriteRenderer == null)
            {
                _spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            }

            AssetBundleProvider.UI().Then(ab => ab.FetchAssetWithSubAssets<Sprite>("UI_Foregrounds.001"))
                .Then(sprites => sprites.FirstOrDefault(sprite =>  sprite.name.Equals("UI_Foregrounds.001_target-crosshairs_FINAL")))
                .Done(sprite =>
                {
                    _spriteRenderer.sprite = sprite;
                    transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
                });
        }

        private void Update()
        {
            RotateTowardCamera();
        }

        private void RotateTowardCamera()
        {
            // Pitch cancels the X tilt of the camera's first child. Yaw takes both the parent's
            // and the ground's Y rotation away from 180, so the sprite faces the camera however
            // the building and ground are turned. Z keeps its current value.
            transform.localRotation = Quaternion.Euler(
                new Vector3(
                    -_baseViewCamera.transform.GetChild(0).localEulerAngles.x,180f - transform.parent.localRotation.eulerAngles.y -_baseViewer.Ground.rotation.eulerAngles.y,
                    transform.localRotation.eulerAngles.z));
        }

        public class Factory : Factory<BattleCrosshairEffect>
        {
        }
    }
}
