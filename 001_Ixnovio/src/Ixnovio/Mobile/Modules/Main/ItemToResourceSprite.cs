/*
 * Async data-binding adapter that turns an ItemTypeEnum into a resource icon sprite. WaitToConvert
 * fetches a sprite sheet from the UI asset bundle, picks a sprite and stores it in _spriteToUse,
 * then resolves its promise; Convert and GetDefault only read that field. Because one field holds
 * the result, the instance carries only the sprite of the latest finished lookup, and Convert
 * reflects a new value only after that lookup's promise resolves. Citizen is served from a
 * different sheet and name pattern than other item types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{

    [Adapter(typeof(ItemTypeEnum), typeof(Sprite))]
    public class ItemToResourceSprite : IAdapterPromiseWithDefault
	{
		private Sprite _spriteToUse;
		#region IAdapter implementation
		/// <summary>
		/// Always true, so GetDefault is asked for a value while the sprite lookup is pending.
		/// </summary>
		public bool UseDefault { get { return true; } }

		public object GetDefault(object valueIn, AdapterOptions options)
		{
			// No sprite yet: a fresh transparent 1x1 Alpha8 sprite is built on every such call and
			// is not stored.
			if (_spriteToUse == null)
			{
				var newTex = new Texture2D(1, 1, TextureFormat.Alpha8, false);
				newTex.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, 0.0f));
				newTex.Apply();
				var newSprite = Sprite.Create(newTex,
					new Rect(0.0f, 0.0f, newTex.width,
						newTex.height), new Vector2(0.5f, 0.5f));

				return newSprite;
			}
			return _spriteToUse;
		}

		public object Convert(object valueIn,AdapterOptions options)
		{
			// Fallback when no sprite was found: a new sprite over a new 1x1 texture with a
			// zero-size Rect.
			return _spriteToUse!=null ? _spriteToUse : Sprite.Create(new Texture2D(1,1),new Rect(),new Vector2(0.5f,0.5f));
		}

		#endregion

       

        #region IAdapterPromise implementation
        /// <summary>
        /// Matches by name suffix without regard to case: "_&lt;enum name&gt;_FINAL" first, then
        /// the plural "_&lt;enum name&gt;s_FINAL"; the first match in sheet order wins.
        /// </summary>
        public Sprite SelectSprite(ItemTypeEnum valueAsItemTypeEnum, IEnumerable<Sprite> sprites)
		{
			// Resource sprites are named based on ItemTypeEnum.
			var itemTypeSprite =
					sprites.FirstOrDefault(sprite => sprite.name.EndsWith($"_{valueAsItemTypeEnum}_FINAL", StringComparison.OrdinalIgnoreCase));
            
			// Only tried when the singular suffix matched nothing; yields null if neither form
			// exists.
			if (itemTypeSprite == null)
			{
				itemTypeSprite =
                    sprites.FirstOrDefault(sprite => sprite.name.EndsWith($"_{valueAsItemTypeEnum}s_FINAL", StringComparison.OrdinalIgnoreCase));
            }
            
            return itemTypeSprite;
		}

		public IPromise WaitToConvert(object valueIn, AdapterOptions options)
		{
			var waitToConvertPromise = new Promise();
			var valueAsItemTypeEnum = (ItemTypeEnum)valueIn;
			var timer = new PromiseTimer().Run();
			//adapter assumnes UI atlassets are aready loaded via LoadUILoadingScreen
			AssetBundleProvider.UI().Done(assetBundle =>
			{
				//Village Center/Queen Cells are different; they don't come from the same sprite as the other Building types,
				//they are part of a group of UI Icons. We detect this case and fetch the sprite from a different resource
				if (valueAsItemTypeEnum == ItemTypeEnum.Citizen)
				{
					// Citizen's icon lives in the Icons_Menu sheet, found by the substring
					// "display-citizen" rather than by suffix.
					assetBundle.FetchSpritesWithSpriteSheetName("Icons_Menu").Done(sprites =>
						{
							_spriteToUse = sprites.Where(sprite => sprite.name.Contains("display-citizen")).FirstOrDefault();
							if (_spriteToUse == null)
								Log.Trace($"Could not find Resource sprite for: {valueAsItemTypeEnum}",
									"KeyValueToParcelBuildingSprite.WaitToConvert");
							// Resolves even when no sprite matched, so Convert then returns its
							// fallback sprite.
							waitToConvertPromise.Resolve();
						}, ex =>
						{
							// A fetch failure is only logged; waitToConvertPromise stays pending
							// and _spriteToUse keeps its earlier value.
							Log.Trace(ex.Message, "ItemToResourceSprite.WaitToConvert");
						});
				}
				else
				{
					// Every item type other than Citizen is looked up in the Icons_Resources sheet
					// through SelectSprite.
					assetBundle.FetchSpritesWithSpriteSheetName("Icons_Resources").Done(sprites =>
					{
						_spriteToUse = SelectSprite(valueAsItemTypeEnum, sprites);
						if (_spriteToUse == null)
							Log.Trace($"Could not find Resource sprite for: {valueAsItemTypeEnum}",
								"KeyValueToParcelBuildingSprite.WaitToConvert");
						waitToConvertPromise.Resolve();
					}, ex =>
					{
						Log.Trace(ex.Message, "ItemToResourceSprite.WaitToConvert");
					});
				}
			});

			return waitToConvertPromise;
		}
		#endregion
	}
}
