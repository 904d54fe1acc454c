/*
 * Zenject signal carrying a MappingState; it subscribes to itself, so CurrentState holds the last
 * state fired.
 */
using Zenject;
using Ixnovio.Mobile.Modules.Mapping;

namespace Ixnovio.Mobile.Modules.Mapping{

    public class MappingStateSignal : Signal<MappingState, MappingStateSignal>{

		public MappingState CurrentState { get; private set; }

		public MappingStateSignal() {
            base.Listen(SetCurrentState);

        }

		void SetCurrentState(MappingState mappingState) {
			CurrentState = mappingState;
		}

    }
}
