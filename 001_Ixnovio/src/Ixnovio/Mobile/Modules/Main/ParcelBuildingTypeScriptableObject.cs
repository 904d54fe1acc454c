/*
 * Creatable parcel-building asset that adds a ParcelBuildingTypeEnum id and a build-list entry
 * type to the inherited level and skin prefab lookup.
 */
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Main/BuildingType/ParcelBuildingType")]
    public class ParcelBuildingTypeScriptableObject : AbstractBuildingTypeScriptableObject
    {
        public ParcelBuildingTypeEnum BuildingID;
        public ParcelBuildingListEntryEnum BuildListEntryType;
    }
}
