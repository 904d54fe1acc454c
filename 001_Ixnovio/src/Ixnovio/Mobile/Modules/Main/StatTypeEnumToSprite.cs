using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// Converts a stat type into its icon. Resource stats are looked up on "Icons_Resources" and
    /// all others on "Icons_Menu".
    /// </summary>
    [Adapter(typeof(StatTypeEnum), typeof(Sprite))]
    public class StatTypeEnumToSprite : IAdapterPromise
    {
        private Sprite _spriteToUse;
        /// <summary>
        /// Keeps the last icon name so the rejection message can report it.
        /// </summary>
        private string _iconName = string.Empty;
        private string _sheetName = string.Empty;

        public object Convert(object valueIn, AdapterOptions options)
        {
            return (this._spriteToUse != null) ? this._spriteToUse : Sprite.Create(new Texture2D(1, 1), new Rect(), new Vector2(0.5f, 0.5f));
        }

        public string SelectSheet(StatTypeEnum statType)
        {
            _sheetName = string.Empty;

            switch (statType)
            {
                case StatTypeEnum.STE_CITIZENS:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_DAMAGE_PER_HIT:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_GOLD:
                    _sheetName = "Icons_Resources";
                    break;
                case StatTypeEnum.STE_HIT_POINTS:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_RANGED_DAMAGE:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_SCHOLARS:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_SINGLE_TARGET:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_STONE:
                    _sheetName = "Icons_Resources";
                    break;
                case StatTypeEnum.STE_TIME:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_TROOP_COUNT:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.STE_WOOD:
                    _sheetName = "Icons_Resources";
                    break;
                case StatTypeEnum.STE_XP_GAIN:
                    _sheetName = "Icons_Menu";
                    break;
                // Unlisted stats leave the sheet name empty.
                default:
                    break;
            }

            return _sheetName;
        }

        public Sprite SelectSprite(StatTypeEnum statType, IEnumerable<Sprite> sprites)
        {
            _iconName = string.Empty;

            switch(statType)
            {
                case StatTypeEnum.STE_CITIZENS:
                    _iconName = "display-citizen";
                    break;
                case StatTypeEnum.STE_DAMAGE_PER_HIT:
                    _iconName = "display-damageperhit";
                    break;
                case StatTypeEnum.STE_GOLD:
                    _iconName = "gold";
                    break;
                case StatTypeEnum.STE_HIT_POINTS:
                    _iconName = "display-health";
                    break;
                case StatTypeEnum.STE_RANGED_DAMAGE:
                    _iconName = "display-rangeddamage";
                    break;
                case StatTypeEnum.STE_SCHOLARS:
                    _iconName = "display-scholar";
                    break;
                case StatTypeEnum.STE_SINGLE_TARGET:
                    _iconName = "display-singletarget";
                    break;
                case StatTypeEnum.STE_STONE:
                    _iconName = "stone";
                    break;
                case StatTypeEnum.STE_TIME:
                    _iconName = "display-time";
                    break;
                case StatTypeEnum.STE_TROOP_COUNT:
                    _iconName = "display-armyhousing";
                    break;
                case StatTypeEnum.STE_WOOD:
                    _iconName = "wood";
                    break;
                case StatTypeEnum.STE_XP_GAIN:
                    _iconName = "display-experience";
                    break;
            }

            // Contains matching returns the first sprite whose name includes the key, so sprite
            // order matters when one name contains another. With an empty key, Contains matches
            // any name, so an unlisted stat gets the first sprite.
            var sprite = sprites.FirstOrDefault(
                    (s) => { return s.name.Contains(_iconName); });
            
            return sprite;
        }

        /// <summary>
        /// Both a fetch error and a missing icon reject the returned promise.
        /// </summary>
        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var valueInAsStatType = (StatTypeEnum)valueIn;

            AssetBundleProvider.UI()
                .Then(
                (assetBundle) =>
                {
                    // The sheet is chosen per stat before fetching, so the sheet and the icon name
                    // must agree for each stat.
                    return assetBundle.FetchSpritesWithSpriteSheetName(SelectSheet(valueInAsStatType));
                })
            .Done(
                (sprites) =>
                {
                    _spriteToUse = SelectSprite(valueInAsStatType, sprites);

                    if (_spriteToUse == null)
                    {
                        waitToConvertPromise.Reject(new Exception(string.Format("Could not find sprite for stat enum: {0}", _iconName)));
                    }
                    else
                    {
                        waitToConvertPromise.Resolve();
                    }
                },
                (ex) =>
                {
                    waitToConvertPromise.Reject(ex);
                });

            return waitToConvertPromise;
        }
    }
}
