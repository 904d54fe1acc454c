/*
 * Async data-binding adapter that maps a building type and an opened flag to a daily chest
 * illustration. WaitToConvert fetches the Illustrations_Portraits sheet from the UI asset bundle,
 * stores the sprite SelectSprite picks in _spriteToUse, and resolves. GetDefault covers the wait
 * with a cached transparent placeholder, and Convert prefers the fetched sprite over that
 * placeholder. Like the other sprite adapters, one instance holds only the latest lookup's sprite.
 */
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	[Adapter(typeof (KeyValuePair<BuildingTypeEnum, bool>), typeof (Sprite))]
	public class KeyValueToDailyChestSprite : IAdapterPromiseWithDefault
	{
		private Sprite _spriteToUse;
		/// <summary>
		/// Built lazily by GetDefault and reused afterwards.
		/// </summary>
		private Sprite _defaultSprite;

		#region IAdapter implementation
		public bool UseDefault { get { return true; } }

		/// <summary>
		/// Returns the fetched sprite when present; otherwise builds the 1x1 transparent
		/// placeholder once and returns the same one on later calls.
		/// </summary>
		public object GetDefault(object valueIn, AdapterOptions options)
		{
			if (_spriteToUse != null)
			{
				return _spriteToUse;
			}
			if (_defaultSprite == null)
			{
				var newTex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
				newTex.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, 0.0f));
				newTex.Apply();
				 _defaultSprite = Sprite.Create(newTex,
					new Rect(0.0f, 0.0f, newTex.width,
						newTex.height), new Vector2(0.5f, 0.5f));
			}
			return _defaultSprite;
		}

		public object Convert(object valueIn, AdapterOptions options)
		{
			// Null if no sprite was found and GetDefault has never run, since only GetDefault
			// creates _defaultSprite.
			return _spriteToUse ?? _defaultSprite;
		}

		#endregion

		#region IAdapterPromise implementation

		/// <summary>
		/// Returns the first sprite in sheet order whose name contains the lowercased building type
		/// name, and contains "open" when the flag is true or lacks it when false; the Contains
		/// checks are case-sensitive.
		/// </summary>
		public Sprite SelectSprite(KeyValuePair<BuildingTypeEnum, bool> valueAsKeyValPair, IEnumerable<Sprite> sprites)
		{
			foreach (var sprite in sprites)
			{
				if (valueAsKeyValPair.Value)
				{
					// Example: a true flag for a type printing as X matches names containing "x"
					// and "open".
					if (sprite.name.Contains(valueAsKeyValPair.Key.ToString().ToLower()) &&
					    sprite.name.Contains("open"))
					{
						return sprite;
					}
				}
				else
				{
					if (sprite.name.Contains(valueAsKeyValPair.Key.ToString().ToLower()) &&
					    !sprite.name.Contains("open"))
					{
						return sprite;
					}
				}
			}

		    return null;
		}

		public IPromise WaitToConvert(object valueIn, AdapterOptions options)
		{
			var waitToConvertPromise=new Promise();
			var valueAsKeyValPair = (KeyValuePair<BuildingTypeEnum, bool>) valueIn;


			//adapter assumnes UI atlassets are aready loaded via LoadUILoadingScreen
			AssetBundleProvider.UI().Done(assetBundle =>
				{
					var timer = new PromiseTimer();
					PromiseTimerRunner.Run(timer);
					var sheetName = "Illustrations_Portraits";
					// The building type only filters names inside this one sheet; it does not
					// choose the sheet.
					assetBundle.FetchSpritesWithSpriteSheetName(sheetName).Done(sprites =>
						{
							_spriteToUse = SelectSprite(valueAsKeyValPair, sprites);
							if (_spriteToUse == null)
								Log.Trace(
									$"Could not find Daily Chest sprite for: {valueAsKeyValPair.Key} where open == {valueAsKeyValPair.Value}",
									"KeyValueToDailyChestSprite.WaitToConvert");
							// Resolves even when nothing matched, after logging, so Convert falls
							// back to the placeholder.
							waitToConvertPromise.Resolve();
						}, ex =>
						{
							// On fetch failure only the message is logged; waitToConvertPromise is
							// never resolved.
							Log.Trace(ex.Message, "KeyValueToDailyChestSprite.WaitToConvert");
						});
				});
			return waitToConvertPromise;
		}

		#endregion
	}
}
