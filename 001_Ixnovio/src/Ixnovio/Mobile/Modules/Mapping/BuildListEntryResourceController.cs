/*
 * Shows or hides three inspector-assigned GameObjects for the gold, wood and stone resources
 * through boolean properties.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class BuildListEntryResourceController : MonoBehaviour
    {
        #region Private Serialized Fields

        [SerializeField]
        private GameObject _goldResource;

        [SerializeField]
        public GameObject _woodResource;

        [SerializeField]
        public GameObject _stoneResource;

        #endregion

        #region Public Properties

        /// <summary>
        /// The getters read activeInHierarchy, so they return false when the icon is enabled but a
        /// parent is inactive. The setters change only the icon's own active flag.
        /// </summary>
        public bool GoldResourceActive
        {
            get { return _goldResource.activeInHierarchy; }

            set { _goldResource.SetActive(value); }
        }

        public bool WoodResourceActive
        {
            get { return _woodResource.activeInHierarchy; }

            set
            {
                _woodResource.SetActive(value);
            }
        }

        public bool StoneResourceActive
        {
            get { return _stoneResource.activeInHierarchy; }

            set { _stoneResource.SetActive(value); }
        }

        #endregion
    }

}
