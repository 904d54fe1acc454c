/*
 * Bindable view model with no state or behaviour beyond its ViewModel base.
 */
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class NewLandClaimViewModel : ViewModel
    {
        public NewLandClaimViewModel()
        {

        }
    }
}
