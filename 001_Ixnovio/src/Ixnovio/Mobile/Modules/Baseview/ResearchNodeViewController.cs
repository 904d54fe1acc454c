/*
 * Mirrors ResearchState onto the animator's "Researching" and "Completed" bools every frame, and
 * Start applies the same mapping once before the first Update.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
	using UnityEngine;

	public class ResearchNodeViewController : MonoBehaviour
	{
		public Animator ResearchNodeAnimator;

		public ResearchNodeViewModel.ResearchStateEnum ResearchState { get; set; }

		private void Start()
		{
			this.Update();
		}

		private void Update()
		{
			switch (this.ResearchState)
			{
				case ResearchNodeViewModel.ResearchStateEnum.Unresearched:
					this.ResearchNodeAnimator.SetBool("Researching", false);
					this.ResearchNodeAnimator.SetBool("Completed", false);
					break;
				case ResearchNodeViewModel.ResearchStateEnum.Researched:
					this.ResearchNodeAnimator.SetBool("Researching", false);
					this.ResearchNodeAnimator.SetBool("Completed", true);
					break;
				// Only Researching reaches this branch, since the enum has three values.
				default:
					this.ResearchNodeAnimator.SetBool("Researching", true);
					this.ResearchNodeAnimator.SetBool("Completed", false);
					break;
			}
		}
	}
}
