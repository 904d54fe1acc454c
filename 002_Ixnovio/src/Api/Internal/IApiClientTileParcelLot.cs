namespace Ixnovio.Api.Internal {
    using BestHTTP;
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Common;
    using Ixnovio.Communication.Protobuf;
    
    /// <summary>
    /// Client for the single route tile/{tileIdX}/{tileIdY}/parcel/{parcelId}/lot/{lotId}. The ids
    /// arrive as strings and fill its path segments. Put updates the lot's building and Post
    /// creates one. Both resolve to ParcelBuildingUpdateInfo, so one result handler can serve both.
    /// </summary>
    public interface IApiClientTileParcelLot {

        #region PUT tile/{tileIdX}/{tileIdY}/parcel/{parcelId}/lot/{lotId}
        /// <summary>
        /// Updates the building on a parcel lot.
        /// </summary>
        /// <returns>The parcel building update info.</returns>
        /// <param name="tileIdX">Tile identifier x.</param>
        /// <param name="tileIdY">Tile identifier y.</param>
        /// <param name="parcelId">Parcel identifier.</param>
        /// <param name="lotId">Lot identifier.</param>
        /// <param name="parcelBuildingUpdateProtoRequest">Parcel building update proto request.</param>
        IPromise<ParcelBuildingUpdateInfo> Put(string tileIdX, string tileIdY, string parcelId, string lotId, ParcelBuildingUpdateProtoRequest parcelBuildingUpdateProtoRequest);
        #endregion 

        #region POST tile/{tileIdX}/{tileIdY}/parcel/{parcelId}/lot/{lotId}
        /// <summary>
        /// Creates a building on a parcel lot.
        /// </summary>
        /// <returns>The parcel building update info.</returns>
        /// <param name="tileIdX">Tile identifier x.</param>
        /// <param name="tileIdY">Tile identifier y.</param>
        /// <param name="parcelId">Parcel identifier.</param>
        /// <param name="lotId">Lot identifier.</param>
        /// <param name="parcelBuildingCreateProtoRequest">Parcel building create proto request.</param>
        IPromise<ParcelBuildingUpdateInfo> Post(string tileIdX, string tileIdY, string parcelId, string lotId, ParcelBuildingCreateProtoRequest parcelBuildingCreateProtoRequest);
        #endregion 
    }
}
