/*
 * Troop inventory calls that all resolve to an Army: Delete by a training troop id or by troop
 * type, Get, and Post with an AddTroopsProtoRequest; InBarracks nests one more call.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;
    using Ixnovio.Api.Poco;
    using Ixnovio.Communication.Protobuf;

    public interface IApiClientPlayerInventoryTroop
    {
        IPromise<Army> Delete(string trainingTroopId);
        IPromise<Army> Delete(TroopTypeEnum troopType);
        IPromise<Army> Get();
        IPromise<Army> Post(AddTroopsProtoRequest requestDto);

        IApiClientPlayerInventoryTroopInBarracks InBarracks { get; }
    }
}
