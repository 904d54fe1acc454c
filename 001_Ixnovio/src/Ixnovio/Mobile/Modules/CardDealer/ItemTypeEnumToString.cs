/*
 * Binding adapter that shows an ItemTypeEnum as its member name through Enum.ToString, so Axeman
 * gives "Axeman".
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Modules.Main;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    [Adapter(typeof(ItemTypeEnum), typeof(string))]
    public class ItemTypeEnumToString : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options)
        {            
            var itemEnum = (ItemTypeEnum)valueIn;

            return itemEnum.ToString();
        }
    }
}
