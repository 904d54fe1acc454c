/*
 * Injects Zenject dependencies into this Animator's state machine behaviours, which Unity creates
 * outside the container.
 */
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main {
	[RequireComponent(typeof(Animator))]
	public class AnimatorInjector : MonoBehaviour {
		[Inject]
		private void Inject(DiContainer diContainer) {
			var anim = this.GetComponent<Animator>();
			foreach (var animatorState in anim.GetBehaviours<StateMachineBehaviour>())
			{
				diContainer.Inject(animatorState);
			}
		}
	}
}
