/*
 * Picks a culture for the device language from a fixed list that holds only en-US, which is also
 * the default. It looks for a culture whose English name matches Unity's system-language enum
 * name, then falls back in order: exact match, parent culture, a supported culture with the same
 * parent, then the default. The promise is resolved before it is returned.
 */
using System.Globalization;
using System.Linq;
using RSG;
using UnityEngine;

namespace Ixnovio.Common
{
	public class CultureProviderBridge : ICultureProvider
	{
		private System.Collections.Generic.List<CultureInfo> _supportedCultures;
		private CultureInfo _defaultCulture;

		/// <summary>
		/// Constructs the culture manager.
		/// </summary>
		public CultureProviderBridge()
		{
			CultureInfo usCulture = CultureInfo.GetCultureInfo("en-US");

			_supportedCultures = new System.Collections.Generic.List<CultureInfo>();
			_supportedCultures.Add(usCulture);

			_defaultCulture = _supportedCultures[0];
		}

		public IPromise<CultureInfo> GetCulture()
		{
			Promise<CultureInfo> promise = new Promise<CultureInfo>();
			SystemLanguage systemLanguage = Application.systemLanguage;
			CultureInfo clientCulture = GetCultureDefault(systemLanguage);

			if (clientCulture == null)
			{
				clientCulture = _defaultCulture;
			}

			if (_supportedCultures.Contains(clientCulture))
			{
				promise.Resolve(clientCulture);
			}
			else
			{
				// A neutral culture such as "en" is its own parent, while a specific culture such
				// as "fr-FR" becomes "fr".
				CultureInfo parentCulture = clientCulture.IsNeutralCulture ? clientCulture : clientCulture.Parent;
				if (_supportedCultures.Contains(parentCulture))
				{
					promise.Resolve(parentCulture);
				}
				else
				{
					// Example: English gives neutral "en", which is not listed, but en-US has
					// parent "en", so en-US is resolved.
					CultureInfo siblingCulture = _supportedCultures
						.FirstOrDefault(ci => ci.Parent.Equals(parentCulture));
					if (siblingCulture != null)
					{
						promise.Resolve(siblingCulture);
					}
					else
					{
						promise.Resolve(_defaultCulture);
					}
				}
			}

			return promise;
		}

		private CultureInfo GetCultureDefault(SystemLanguage language)
		{
			// Returns null when no culture's English name equals the enum name, which sends the
			// caller to the default.
			return CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(x => x.EnglishName == typeof(SystemLanguage).GetEnumName(language));
		}
	}
}
