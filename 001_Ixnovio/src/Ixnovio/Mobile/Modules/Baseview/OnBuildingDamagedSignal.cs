/*
 * Zenject signal carrying a troop type and a grid position payload.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Ixnovio.Communication.Protobuf;
    using Ixnovio.Grid;
    using Zenject;

    public class OnBuildingDamagedSignal : Signal<TroopTypeEnum, GridPosition, OnBuildingDamagedSignal>
    {
    }
}
