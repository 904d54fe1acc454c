namespace Ixnovio.Mobile.Modules.Baseview
{
    using Communication.Protobuf;
    using Zenject;

    /// <summary>
    /// Signal to notify all FeatureLocker's that the building's menu entry must be set to it's previous state, this is
    /// due to the given building being the building which has failed to be placed on the map.
    /// </summary>
    public class UndoUpdateBuildEntrySignal : Signal<BuildingTypeEnum, UndoUpdateBuildEntrySignal>
    {

    }
}
