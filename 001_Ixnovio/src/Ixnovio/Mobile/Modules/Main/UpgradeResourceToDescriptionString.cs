/*
 * Turns a resource into the display name of its type, for cost and reward text; no other field of
 * the resource is read.
 */
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    [Adapter(typeof(Resource), typeof(string))]
    public class UpgradeResourceToDescriptionString : IAdapter
    {
        private string _stringToUse;

        public object Convert(object valueIn, AdapterOptions options)
        {
            // The cast throws if the bound value is not a Resource.
            var valueAsResource = (Resource)valueIn;

            var costRewardString = string.Empty;

            // Only the seven listed types get a name, and any other type gives an empty string.
            switch (valueAsResource.ResourceType)
            {
                case ItemTypeEnum.Wood:
                    costRewardString = "Wood";
                    break;
                case ItemTypeEnum.Gold:
                    costRewardString = "Gold";
                    break;
                case ItemTypeEnum.Stone:
                    costRewardString = "Stone";
                    break;
                case ItemTypeEnum.IT_HITPOINTS:
                    costRewardString = "Hit Points";
                    break;
                case ItemTypeEnum.Troop:
                    costRewardString = "Army Space";
                    break;
                case ItemTypeEnum.Scholar:
                    costRewardString = "Scholar Space";
                    break;
                case ItemTypeEnum.Citizen:
                    costRewardString = "Citizen Space";
                    break;
                default:
                    costRewardString = string.Empty;
                    break;
            }

            return costRewardString;
        }
    }
}
