/*
 * Marker subclass the rank-list factory instantiates for Gold entries, adding no members.
 */
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class GoldRankListEntryViewModel : RankListEntryViewModel
    {
    }
}
