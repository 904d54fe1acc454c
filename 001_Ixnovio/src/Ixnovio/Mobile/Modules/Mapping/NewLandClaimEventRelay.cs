/*
 * Forwards an OnAnimationEnter call to the assigned NewLandClaimController's ShowDialog, and does
 * nothing when no controller is assigned.
 */
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class NewLandClaimEventRelay : MonoBehaviour
    {
        public NewLandClaimController NewLandClaimController;

        public void OnAnimationEnter()
        {
            if (NewLandClaimController == null)
                return;

            NewLandClaimController.ShowDialog();
        }
    }

}
