/*
 * Creatable asset that keys the inherited level and skin prefab lookup by a BuildingTypeEnum.
 */
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Main/BuildingType/TileBuildingType")]
    public class TileBuildingTypeScriptableObject : AbstractBuildingTypeScriptableObject
    {
        public BuildingTypeEnum BuildingTypeId;
    }
}
