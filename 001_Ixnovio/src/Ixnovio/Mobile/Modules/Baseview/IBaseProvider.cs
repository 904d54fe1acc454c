/*
 * Loads the player's base and sends building placement, construction, rune and upgrade changes,
 * each through an RSG promise that resolves with the updated base or building; LoadedBase and
 * LoadedBaseInfo expose the current base, and OnBaseLoaded is a parameterless event.
 */
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.Baseview
{    
    public delegate void OnBaseLoadedEventHandler();

    public interface IBaseProvider
    {
        IBase LoadedBase { get; }

        BaseInfo LoadedBaseInfo { get; }

        event OnBaseLoadedEventHandler OnBaseLoaded;

        IPromise<IBase> InitializeBase();

        IPromise<IBase> UpdateBuilding(ParcelBuilding building, int oldCell);

        IPromise<IBase> AddNewBuilding(ParcelBuilding building);

        IPromise<ParcelBuilding> ApplyRunes(ParcelBuilding building);

        IPromise<IBase> UpgradeBuilding(ParcelBuilding building);

        IPromise ChangeBaseName(string newName);
    }
}
