/*
 * Pauses credits auto-scrolling while the user drags. Drag start locks the scrolling controller
 * found on this object or a child, and drag end unlocks it, which also restarts the controller's
 * initial wait.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class CreditsDragHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        private CreditsScrollingController _scrollingController;

        private void Start()
        {
            _scrollingController = GetComponentInChildren<CreditsScrollingController>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _scrollingController.ScrollLocked = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _scrollingController.ScrollLocked = false;
        }
    }

}
