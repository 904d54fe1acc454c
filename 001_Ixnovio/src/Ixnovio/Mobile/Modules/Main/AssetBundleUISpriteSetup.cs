/*
 * Calls Setup on every NewAssetBundleUISprite Unity has loaded and drives a loading-screen task
 * alongside it. Sprite setup fills progress up to 0.5. A 1.5-second timed wait then ramps it
 * toward 0.9. Finally it waits for the optional image to show a visible sprite before reporting 1.
 * The task is created at injection, before Start reports to it.
 */
using System.Linq;
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI.LoadingScreen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main {
	public class AssetBundleUISpriteSetup : MonoBehaviour {
		[SerializeField] private Image _imageToWaitOn;
		ILoadingScreenService _loadingScreenService;

		[Inject]
		public void Inject(ILoadingScreenService loadingScreenService) {
			_loadingScreenService = loadingScreenService;
			_loadingScreenService.Create("SettingUpAssetBundleUISprites");
		}

		void Start() {
			SetupUISprites();
		}

		public void SetupUISprites() {
			// FindObjectsOfTypeAll also returns inactive objects and assets, not only active scene
			// objects.
			var sprites = Resources.FindObjectsOfTypeAll(typeof(NewAssetBundleUISprite))
				.Select(obj => obj as NewAssetBundleUISprite).ToList();
				
				
			for (var i = 0; i < sprites.Count; i++) {
				var j = i;
				var sprite = sprites[j];
				sprite.Setup();
				
				// With 4 sprites, the reported progress is 0.125, 0.25, 0.375 and 0.5.
				_loadingScreenService.ReportProgress("SettingUpAssetBundleUISprites", ((float) (j + 1) / sprites.Count) / 2);
			}

			var promiseTimer = new PromiseTimer().Run();
			promiseTimer.WaitUntil(timeData => {
				const float duration = 1.5f;
				// At 0.75 seconds elapsed this reports 0.5 + 0.5 × 0.4 = 0.7; the value is capped
				// at 0.9.
				_loadingScreenService.ReportProgress("SettingUpAssetBundleUISprites", Mathf.Clamp(0.5f + (timeData.elapsedTime / duration) * 0.4f, 0f, 0.9f));
				return timeData.elapsedTime > duration;
			}).Then(() => {
				return promiseTimer.WaitUntil(timeData => {
					if (_imageToWaitOn != null) {
						// An image with zero alpha counts as not ready yet.
						return _imageToWaitOn.sprite != null && _imageToWaitOn.color.a != 0f;
					} else {
						return true;
					}
				});
			}).Then(() => promiseTimer.Stop()).Done(() => {
				_loadingScreenService.ReportProgress("SettingUpAssetBundleUISprites", 1f);
			});
		}
	}
}
