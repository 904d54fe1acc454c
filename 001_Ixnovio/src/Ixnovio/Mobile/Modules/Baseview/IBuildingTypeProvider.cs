using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.Baseview
{
	/// <summary>
	/// Interface for Building Type Hydration
	/// </summary>
	public interface IBuildingTypeProvider
	{
		/// <summary>
		/// List of Building Types
		/// </summary>
		List<ParcelBuildingTypeEntry> BuildingTypes { get; set; }
		
		/// <summary>
		/// listToUse is passed in rather than read from BuildingTypes, so callers pick the source
		/// list.
		/// </summary>
		IPromise<IEnumerable<ParcelBuildingTypeEntry>> InitializeBuildingTypes(BaseInfo curBaseInfo, IEnumerable<ParcelBuildingTypeEntry> listToUse);
	}
}
