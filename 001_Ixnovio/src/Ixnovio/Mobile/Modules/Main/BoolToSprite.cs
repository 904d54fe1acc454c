using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
	/// <summary>
	/// Bool to sprite adapter that loads the sprite asynchronously; Convert only returns the last
	/// loaded sprite.
	/// </summary>
	[Adapter(typeof(bool), typeof(Sprite), typeof(BoolToSpriteOptions))]
	public class BoolToSprite : IAdapterPromise
	{
		Sprite _spriteToUse;

		#region IAdapter implementation

		public object Convert(object valueIn, AdapterOptions options)
		{
			// The input is ignored; WaitToConvert must resolve before this returns the sprite for
			// that value.
			return _spriteToUse;
		}

		#endregion

		#region IAdapterPromise implementation

		public Sprite SelectSprite(string spriteName, IEnumerable<Sprite> sprites)
		{
			// Returns null when no sprite name matches exactly.
			var spriteToReturn=sprites.FirstOrDefault(sprite=>sprite.name == spriteName);
			return spriteToReturn;
		}

		public IPromise WaitToConvert(object valueIn, AdapterOptions options)
		{
			var waitToConvertPromise = new Promise();

			var adapterOptions=(BoolToSpriteOptions)options;
			var valueInAsBool = (bool) valueIn;
			//adapter assumnes UI atlassets are aready loaded via LoadUILoadingScreen
			AssetBundleProvider.UI().Done(assetBundle =>
				{
					var spriteNameToUse = valueInAsBool ? adapterOptions.SpriteWhenTrue : adapterOptions.SpriteWhenFalse;
					//we know the value passed in is the full asset name; we've appended a wildcard specifier to the end to be able to
					//pull content from the sprite atlas, here we strip off the filename to be able to locate our file
					var paramSubString=spriteNameToUse.Substring(0,spriteNameToUse.IndexOf('.')+4);
					// The promise resolves only on success; if the fetch fails it stays pending.
					assetBundle.FetchAssetWithSubAssets<Sprite>(paramSubString).Then(sprites => 
						{
							_spriteToUse=SelectSprite(spriteNameToUse,sprites);
							waitToConvertPromise.Resolve();
						});
				});

			return waitToConvertPromise;
		}

		#endregion
	}

	[CreateAssetMenu(menuName = "Ixnovio/Adapter options/Bool To Sprite Options")]
	public class BoolToSpriteOptions : AdapterOptions
	{
		public string SpriteWhenFalse;
		public string SpriteWhenTrue;
	}
}
