namespace Ixnovio.Mobile.Modules.Baseview
{
    using Api.Poco;
    using Zenject;

    /// <summary>
    /// Signal to communicate with the OutpostInfoView that new Outpost data must be read and [a new Outpost Data
    /// List be created] in the event that an Outpost is selected.
    /// </summary>
    public class UpdateOutpostInfoSignal : Signal<BuildingTypeEntry, UpdateOutpostInfoSignal>
    {

    }
}
