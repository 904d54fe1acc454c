namespace Ixnovio.Mobile.Modules.Baseview
{
	/// <summary>
	/// Makes the implementing class setup resources.
	/// </summary>
	public interface IResourceBuildingController
	{
		/// <summary>
		/// Setups resources for the cupboard.
		/// </summary>
		void SetupResources();
	}
}
