/*
 * Binding adapter that reuses TroopTypeEnumToCardSprite to get card sprites for item types.
 * WaitToConvert casts the ItemTypeEnum to TroopTypeEnum, which keeps the underlying number, so it
 * relies on both enums giving the same numbers to matching members. Convert passes the value on
 * without that cast.
 */
using RSG;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Modules.Main;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    [Adapter(typeof(ItemTypeEnum), typeof(Sprite))]
    public class ItemTypeEnumToCardSprite : IAdapterPromise
    {
        TroopTypeEnumToCardSprite _troopTypeEnumToCardSprite;

        public ItemTypeEnumToCardSprite()
        {
            _troopTypeEnumToCardSprite = new TroopTypeEnumToCardSprite();
        }

        public object Convert(object valueIn, AdapterOptions options)
        {
            return _troopTypeEnumToCardSprite.Convert(valueIn, null);
        }        

        public IPromise WaitToConvert(object valueIn, AdapterOptions options)
        {
            var itemEnumType = (ItemTypeEnum)valueIn;
            var troopTypeEnum = (TroopTypeEnum)itemEnumType;
            return _troopTypeEnumToCardSprite.WaitToConvert(troopTypeEnum, null);
        }
    }
}
