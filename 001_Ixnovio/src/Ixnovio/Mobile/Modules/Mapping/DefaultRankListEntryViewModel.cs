/*
 * Marker subclass the rank-list factory instantiates for Default entries and for any unmatched
 * type.
 */
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class DefaultRankListEntryViewModel : RankListEntryViewModel
    {

    }
}
