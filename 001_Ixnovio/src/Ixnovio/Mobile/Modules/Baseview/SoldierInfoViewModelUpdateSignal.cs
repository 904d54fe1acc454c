namespace Ixnovio.Mobile.Modules.Baseview
{
    using Api.Poco;
    using Zenject;

    /// <summary>
    /// Used to update soldier info view in the training panel.
    /// </summary>
    public class SoldierInfoViewModelUpdateSignal : Signal<TroopUnit, SoldierInfoViewModelUpdateSignal>
    { }
}
