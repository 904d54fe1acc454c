using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public static class ItemTypeEnumExtensions
    {
        /// <summary>
        /// The storage stat a resource's capacity is shown as on the upgrade screen: Wood gives
        /// WoodCapacity. Food, which the taxes are kept in, and any other item count as gold.
        /// </summary>
        public static StatTypeEnum ToStatType(this ItemTypeEnum itemType)
        {
            switch (itemType)
            {
                case ItemTypeEnum.Wood:
                    return StatTypeEnum.WoodCapacity;
                case ItemTypeEnum.Stone:
                    return StatTypeEnum.StoneCapacity;
                case ItemTypeEnum.Scholar:
                    return StatTypeEnum.ScholarCapacity;
                case ItemTypeEnum.Citizen:
                    return StatTypeEnum.CitizenCapacity;
                case ItemTypeEnum.Troop:
                    return StatTypeEnum.TroopCapacity;
                default:
                    return StatTypeEnum.GoldCapacity;
            }
        }
    }
}
