/*
 * Zenject signal carrying a CardDealerState to its subscribers.
 */
using Zenject;

namespace Ixnovio.Mobile.Modules.CardDealer
{
	public class CardDealerStateSignal : Signal<CardDealerState, CardDealerStateSignal>
	{

	}
}
