/*
 * Zenject signal carrying a BaseViewState. It listens to itself, so CurrentState holds the last
 * fired state, or the default before any fire.
 */
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview {
	public class BaseViewStateSignal : Signal<BaseViewState, BaseViewStateSignal> {

		public BaseViewStateSignal() {
			Listen(SetCurrentState);
		}

		public BaseViewState CurrentState {
			get; private set;
		}

		private void SetCurrentState(BaseViewState baseViewState) {
			CurrentState = baseViewState;
		}

	}
}
