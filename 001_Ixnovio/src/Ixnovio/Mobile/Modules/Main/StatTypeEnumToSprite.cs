/*
 * Turns a stat type into its icon, taken from one of two sheets. WaitToConvert loads the UI asset
 * bundle, asks SelectSheet for the sheet and fetches its sprites, then asks SelectSprite for the
 * icon and stores it in _spriteToUse. The promise resolves when an icon is found and rejects when
 * none is found or a fetch fails. Convert returns the stored sprite, or a new placeholder until
 * one is stored. SelectSheet and SelectSprite each write a field as they work, and the rejection
 * message reads _iconName, so it shows the fragment SelectSprite last searched for.
 */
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
    [Adapter(typeof(StatTypeEnum), typeof(Sprite))]
    public class StatTypeEnumToSprite : IAdapterPromise
    {
        private Sprite _spriteToUse;
        /// <summary>
        /// Set by SelectSprite and read back by the error message in WaitToConvert.
        /// </summary>
        private string _iconName = string.Empty;
        /// <summary>
        /// Set by SelectSheet; only the return value of SelectSheet is used.
        /// </summary>
        private string _sheetName = string.Empty;

        public object Convert(object valueIn, AdapterOptions options)
        {
            return (this._spriteToUse != null) ? this._spriteToUse : Sprite.Create(new Texture2D(1, 1), new Rect(), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Gold, stone and wood capacity come from "Icons_Resources", and every other mapped stat
        /// comes from "Icons_Menu"; an unmapped stat returns an empty name.
        /// </summary>
        public string SelectSheet(StatTypeEnum statType)
        {
            _sheetName = string.Empty;

            switch (statType)
            {
                case StatTypeEnum.CitizenCapacity:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.DamagePerShot:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.GoldCapacity:
                    _sheetName = "Icons_Resources";
                    break;
                case StatTypeEnum.HitPoints:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.Range:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.ScholarCapacity:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.SplashRadius:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.StoneCapacity:
                    _sheetName = "Icons_Resources";
                    break;
                case StatTypeEnum.TimePerShot:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.TroopCapacity:
                    _sheetName = "Icons_Menu";
                    break;
                case StatTypeEnum.WoodCapacity:
                    _sheetName = "Icons_Resources";
                    break;
                case StatTypeEnum.TroopLevelMax:
                    _sheetName = "Icons_Menu";
                    break;
                default:
                    break;
            }

            return _sheetName;
        }

        public Sprite SelectSprite(StatTypeEnum statType, IEnumerable<Sprite> sprites)
        {
            _iconName = string.Empty;

            // Each mapped stat has a sprite name fragment here. These pairs must agree with
            // SelectSheet so that the fragment is searched for in the right sheet.
            switch(statType)
            {
                case StatTypeEnum.CitizenCapacity:
                    _iconName = "display-citizen";
                    break;
                case StatTypeEnum.DamagePerShot:
                    _iconName = "display-damageperhit";
                    break;
                case StatTypeEnum.GoldCapacity:
                    _iconName = "gold";
                    break;
                case StatTypeEnum.HitPoints:
                    _iconName = "display-health";
                    break;
                case StatTypeEnum.Range:
                    _iconName = "display-rangeddamage";
                    break;
                case StatTypeEnum.ScholarCapacity:
                    _iconName = "display-scholar";
                    break;
                case StatTypeEnum.SplashRadius:
                    _iconName = "display-singletarget";
                    break;
                case StatTypeEnum.StoneCapacity:
                    _iconName = "stone";
                    break;
                case StatTypeEnum.TimePerShot:
                    _iconName = "display-time";
                    break;
                case StatTypeEnum.TroopCapacity:
                    _iconName = "display-armyhousing";
                    break;
                case StatTypeEnum.WoodCapacity:
                    _iconName = "wood";
                    break;
                case StatTypeEnum.TroopLevelMax:
                    _iconName = "display-experience";
                    break;
            }

            // This is a Contains check, not an exact or suffix match, so the first sprite whose
            // name holds the fragment anywhere is returned. An unmapped stat leaves the fragment
            // empty, and every name contains the empty string, so the first sprite of the sheet is
            // returned.
            var sprite = sprites.FirstOrDefault(
                    (s) => { return s.name.Contains(_iconName); });
            
            return sprite;
        }

        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var waitToConvertPromise = new Promise();
            var valueInAsStatType = (StatTypeEnum)valueIn;

            AssetBundleProvider.UI()
                .Then(
                (assetBundle) =>
                {
                    // Returning the fetch promise chains it, so the Done handlers below receive
                    // its sprites or its failure.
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
                    // Failures from both the bundle load and the sheet fetch arrive here and are
                    // passed on to the returned promise.
                    waitToConvertPromise.Reject(ex);
                });

            return waitToConvertPromise;
        }
    }
}
