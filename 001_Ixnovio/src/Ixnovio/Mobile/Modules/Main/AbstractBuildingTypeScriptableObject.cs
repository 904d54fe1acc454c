/*
 * Base asset for choosing building prefabs by level and skin. Designers fill
 * _buildingTypeLevelEntries with one entry per level, each a list of skin and GameObject pairs.
 * BuildingTypeGameObjects turns that list into nested dictionaries once, and
 * RetrieveBuildingGameObject reads them, clamping the level and falling back to the Default skin.
 * Subclasses only add identifying fields.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
    public abstract class AbstractBuildingTypeScriptableObject : ScriptableObject
    {
        [SerializeField] 
        private List<AbstractBuildingTypeLevelEntry> _buildingTypeLevelEntries;

        private Dictionary<int, Dictionary<BuildingSkinEnum, GameObject>> _buildingTypeGameObjectsDictionary;
        /// <summary>
        /// Cached on first read and never rebuilt. The outer key is the zero-based list position,
        /// so level 1 lives at key 0.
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
                        // If a level names the same skin twice, ToDictionary throws
                        // ArgumentException here.
                        _buildingTypeGameObjectsDictionary.Add(i, _buildingTypeLevelEntries[i].BuildingTypeGameObjects.ToDictionary(btgo => btgo.BuildingSkinType, btgo => btgo.BuildingGameObject));
                    }
                }

                return _buildingTypeGameObjectsDictionary;
            }
        }

        /// <summary>
        /// Levels are one-based and clamped. With three levels configured, level 5 reads key 2,
        /// level 2 reads key 1, and level 0 or -1 reads key 0. Within that level the requested skin
        /// wins, otherwise Default. If neither is present, the indexer throws KeyNotFoundException.
        /// </summary>
        public GameObject RetrieveBuildingGameObject(int level, BuildingSkinEnum parcelBuildingSkin)
        {
            // An asset with no level entries yields null rather than throwing.
            if (BuildingTypeGameObjects.Count <= 0)
            {
                return null;
            }

            // Return the last available level if over the limit
            if (level > BuildingTypeGameObjects.Count)
            {
                Dictionary<BuildingSkinEnum, GameObject> gameObjectDictionary = BuildingTypeGameObjects[BuildingTypeGameObjects.Count - 1];
                if (gameObjectDictionary.TryGetValue(parcelBuildingSkin, out GameObject game))
                {
                    return game;
                }

                return gameObjectDictionary[BuildingSkinEnum.Default];
            }

            // Return the first available level if below the limit
            if (level <= 0)
            {
                Dictionary<BuildingSkinEnum, GameObject> gameObjectDictionary = BuildingTypeGameObjects[0];
                if (gameObjectDictionary.TryGetValue(parcelBuildingSkin, out GameObject game))
                {
                    return game;
                }

                return gameObjectDictionary[BuildingSkinEnum.Default];
            }

            Dictionary<BuildingSkinEnum, GameObject> gameObjectDictionaryLevel = BuildingTypeGameObjects[level - 1];
            if (gameObjectDictionaryLevel.TryGetValue(parcelBuildingSkin, out GameObject parcelBuildingGameObject))
            {
                return parcelBuildingGameObject;
            }

            return gameObjectDictionaryLevel[BuildingSkinEnum.Default];
        }
    }

    /// <summary>
    /// One level's skin variants; a requested skin missing here falls back to this entry's Default
    /// GameObject.
    /// </summary>
    [System.Serializable]
    public class AbstractBuildingTypeLevelEntry
    {
        [Tooltip("This MUST include a \"Default\" entry")]
        public List<AbstractBuildingTypeGameObject> BuildingTypeGameObjects;
    }

    [System.Serializable]
    public class AbstractBuildingTypeGameObject
    {
        public BuildingSkinEnum      BuildingSkinType;
        public GameObject            BuildingGameObject;
    }
}
