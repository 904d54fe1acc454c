/*
 * Serializable level and skin entries, plus a ScriptableObject that turns them into a per-level
 * lookup of GameObjects keyed by BuildingSkinEnum. The asset class carries an Obsolete attribute
 * with its error flag set, so any code that names it fails to compile. The two entry classes are
 * not marked obsolete.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [System.Serializable]
    public class BuildingTypeLevelEntry
    {
        /// <summary>
        /// Every skin variant available for one level; each skin should appear at most once.
        /// </summary>
        public List<BuildingTypeGameObject> BuildingTypeGameObjects;
    }

    [System.Serializable]
    public class BuildingTypeGameObject
    {
        public BuildingSkinEnum      BuildingSkinType;
        public GameObject            BuildingGameObject;
    }

    [System.Obsolete("This is no longer relevant and will stopped being used. Please use something that inherits from AbstractBuildingTypeScriptableObject instead (This class is equivalent to ParcelBuildingTypeScriptableObject)", true)]
    public class BuildingTypeSO : ScriptableObject
    {
        public ParcelBuildingTypeEnum BuildingID;
        public ParcelBuildingListEntryEnum BuildListEntryType;
        
        [SerializeField] 
        private List<BuildingTypeLevelEntry> _buildingTypeLevelEntries;

        private Dictionary<int, Dictionary<BuildingSkinEnum, GameObject>> _buildingTypeGameObjectsDictionary;
        /// <summary>
        /// Built on first read and cached; later edits to the serialized list are not reflected.
        /// The outer key is the zero-based position in the serialized list.
        /// </summary>
        public Dictionary<int, Dictionary<BuildingSkinEnum, GameObject>> BuildingTypeGameObjects
        {
            get
            {
                if (_buildingTypeGameObjectsDictionary is null)
                {
                    _buildingTypeGameObjectsDictionary = new Dictionary<int, Dictionary<BuildingSkinEnum, GameObject>>();

                    for (int i = 0; i < _buildingTypeLevelEntries.Count; i++)
                    {
                        // ToDictionary throws ArgumentException if one level lists the same skin
                        // twice, and that error surfaces on this first access.
                        _buildingTypeGameObjectsDictionary.Add(i, _buildingTypeLevelEntries[i].BuildingTypeGameObjects.ToDictionary(btgo => btgo.BuildingSkinType, btgo => btgo.BuildingGameObject));
                    }
                }

                return _buildingTypeGameObjectsDictionary;
            }
        }
    }
}
