/*
 * Moves the active tab's transform to the end of its parent's children so that it draws over the
 * other tabs.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public class TabViewController : MonoBehaviour
	{
		[SerializeField]
		Transform[] _tabTransforms;

		private int _activeTabIndex;
	
		public int ActiveTabIndex
		{
			get { return _activeTabIndex; }
			set { _activeTabIndex = value; OrderTabs(); }
		}

		public void OrderTabs()
        {
			// An out-of-range index is clamped by assigning the property, which calls this method
			// again with the clamped value. For example, 5 with three tabs becomes 2.
			if(_activeTabIndex>=_tabTransforms.Length)
            {
				ActiveTabIndex = _tabTransforms.Length - 1;
            }
			else if (_activeTabIndex<0)
            {
				ActiveTabIndex = 0;
            }
            else
            {
				int childCount = transform.childCount;
				transform.GetChild(childCount - 1).SetAsFirstSibling();
				_tabTransforms[_activeTabIndex].SetAsLastSibling();
			}
		}

	}
}
