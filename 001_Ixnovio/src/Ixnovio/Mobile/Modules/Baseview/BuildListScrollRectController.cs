/*
 * Points a ScrollRect at one of two build lists according to the base view state. Setting
 * BaseViewState stores the state and at once swaps the scroll content, so the list follows every
 * state change. Awake replaces any serialized ScrollRect with the one on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class BuildListScrollRectController : MonoBehaviour
    {
        public RectTransform BaseBuildList;
        public RectTransform OutpostBuildList;

        [SerializeField] private ScrollRect _scrollRect;
        private BaseViewState _baseViewState = BaseViewState.BuildMenu;

        public BaseViewState BaseViewState
        {
            get
            {
                return _baseViewState;
            }
            set
            {
                _baseViewState = value;
                SetScrollRectContent();
            }
        }

        public void Awake()
        {
            _scrollRect = gameObject.GetComponent<ScrollRect>();
        }

        private void SetScrollRectContent()
        {
            if (BaseViewState == BaseViewState.BuildMenu)
            {
                _scrollRect.content = BaseBuildList;
            }
            else if (BaseViewState == BaseViewState.OutpostsBuildMenu)
            {
                _scrollRect.content = OutpostBuildList;
            }
            else
            {
                // Any other state, such as PlayerBaseView, falls back to the base list.
                _scrollRect.content = BaseBuildList;
            }
        }
    }
}
