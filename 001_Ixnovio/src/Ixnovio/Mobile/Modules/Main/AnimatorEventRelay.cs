/*
 * Forwards an animation event to C# subscribers when its string key matches the subclass's event
 * name. The loot-crate relay matches "OnOpenLootCrate".
 */
using System;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main {
	[RequireComponent(typeof(Animator))]
	public abstract class AnimatorEventRelay : MonoBehaviour {
		public event AnimatorEventHandler OnAnimatorEventFired;

		public virtual string AnimatorEventName { get; } = String.Empty;

		/// <summary>
		/// Animation events call this with a string key; keys that do not match are ignored, so
		/// several relays can sit on one Animator.
		/// </summary>
		public void AnimatorEventRelayFire(string eventKey) {
			if (eventKey != AnimatorEventName) return;
			OnAnimatorEventFired?.Invoke();
		}
	}

	public class OnOpenLootCrateRelay : AnimatorEventRelay {
		public override string AnimatorEventName => "OnOpenLootCrate";
	}
}
