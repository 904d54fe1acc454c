/*
 * Player root of the API client tree. Get resolves to a PlayerRetrieve record with no arguments;
 * each property hands out a narrower sub-interface (login, log, buildings, profile, inventory,
 * runes, tutorial, notifications and more), and those in turn hold verb-named methods that return
 * RSG promises, some with typed results and some without.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;
    using Ixnovio.Api.Poco;

    public interface IApiClientPlayer
    {
        IPromise<PlayerRetrieve> Get();

        IApiClientPlayerLogin Login { get; }
        IApiClientPlayerLog Log { get; }
        IApiClientPlayerBuilding Building { get; }
        IApiClientPlayerProfile Profile { get; }
        IApiClientPlayerVacancy Vacancy { get; }
        IApiClientPlayerTroop Troop { get; }
        IApiClientPlayerInventory Inventory { get; }
        IApiClientPlayerRune Rune { get; }
        IApiClientPlayerAchievement Achievement { get; }
        IApiClientPlayerTutorial Tutorial { get; }
        IApiClientPlayerNotificationIdentifier NotificationIdentifier { get; }
        IApiClientPlayerAlertIcons AlertIcons { get; }
        IApiClientPlayerAd Ad { get; }
        IApiClientPlayerPurchase Purchase { get; }
    }
}
