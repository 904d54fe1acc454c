/*
 * Async data-binding adapter that turns a building type and level pair into the building's
 * illustration sprite. WaitToConvert maps the building type to a name prefix and sprite sheet,
 * fetches the sheet from the UI asset bundle, and stores the sprite SelectSprite picks in
 * _spriteToUse before resolving. Convert reads that field, falling back to a blank sprite when
 * nothing matched.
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
	[Adapter(typeof (KeyValuePair<BuildingTypeEnum, int>), typeof (Sprite))]
	public class KeyValueToBuildingTypeSprite : IAdapterPromise
	{
		Sprite _spriteToUse;

		#region IAdapter implementation

		public object Convert(object valueIn, AdapterOptions options)
		{
			// Fallback is a new sprite over a new 1x1 texture with a zero-size Rect.
			return _spriteToUse != null ? _spriteToUse : Sprite.Create(new Texture2D(1,1),new Rect(),new Vector2(0.5f,0.5f));
		}

		#endregion

		#region IAdapterPromise implementation

		/// <summary>
		/// Walks down from the requested level to 1 and returns the first sprite whose name
		/// contains "&lt;name&gt;-lvl&lt;NN&gt;"; level 0 or below skips the loop and yields null.
		/// </summary>
		public Sprite SelectSprite(KeyValuePair<BuildingTypeEnum, int> valueAsKeyValPair, IEnumerable<Sprite> sprites, string buildingTypeName)
		{
			// iterate through levels until we break out. (Owned buildings are level 0, levels start at 1)
			for (var level = valueAsKeyValPair.Value; _spriteToUse == null && level > 0; level--)
			{
                for (int i = 0; i < sprites.Count(); i++)
                {
                    // Levels are zero-padded to two digits: centertower at level 3 tries
                    // "centertower-lvl03", then "-lvl02", then "-lvl01"; level 100 stays "lvl100".
                    if (sprites.ToList()[i].name.Contains(string.Format("{0}-lvl{1}", buildingTypeName, level.ToString().PadLeft(2, '0'))))
					{
						return sprites.ToList()[i];
					}
				}
			}
		    return null;
		}

		public IPromise WaitToConvert(object valueIn, AdapterOptions options)
		{
			var valueAsKeyValPair = (KeyValuePair<BuildingTypeEnum, int>) valueIn;
			var buildingTypeName = valueAsKeyValPair.Key.ToString().ToLower();
			// Only the three building types below get a sheet name; for others it stays empty and
			// the name prefix is the lowercased enum name.
			var sheetName = string.Empty;
			var waitToConvertPromise = new Promise();
			if (valueAsKeyValPair.Key == BuildingTypeEnum.StoneQuarryOutpost)
			{
				buildingTypeName = "stonequarry";
				sheetName = "Illustrations_BldgsResource";
			}
			else if (valueAsKeyValPair.Key == BuildingTypeEnum.LumberMillOutpost)
			{
				buildingTypeName = "lumbermill";
				sheetName = "Illustrations_BldgsResource";
			}
			else if (valueAsKeyValPair.Key == BuildingTypeEnum.Base)
			{
				buildingTypeName = "centertower";
				sheetName = "Illustrations_BldgsUtility";
			}

			//adapter assumnes UI atlassets are aready loaded via LoadUILoadingScreen
			AssetBundleProvider.UI().Done(assetBundle =>
				{
					// No error callback is passed, so if this fetch fails the returned promise
					// stays pending.
					assetBundle.FetchSpritesWithSpriteSheetName(sheetName).Done(sprites =>
						{
                            // Must be cleared first: SelectSprite's loop runs only while
                            // _spriteToUse is null, so a sprite left from an earlier value would
                            // make it return null at once.
                            _spriteToUse = null;
							_spriteToUse = SelectSprite(valueAsKeyValPair, sprites, buildingTypeName);
							waitToConvertPromise.Resolve();
						});
				});
			return waitToConvertPromise;
		}

		#endregion
	}
}
