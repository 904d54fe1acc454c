/*
 * Zenject signal that passes one ParcelBuildingTypeEnum value to its subscribers.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Communication.Protobuf;
    using Zenject;

    public class UpdateBuildMenuEntrySignal : Signal<ParcelBuildingTypeEnum, UpdateBuildMenuEntrySignal>
    {

    }
}
