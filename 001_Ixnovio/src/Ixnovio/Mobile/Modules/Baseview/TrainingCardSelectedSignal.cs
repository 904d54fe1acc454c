/*
 * Zenject signal passing one TroopUnit to its subscribers when fired.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using UnityEngine;
    using Zenject;
    using Communication.Protobuf;
    using Api.Poco;
    public class TrainingCardSelectedSignal : Signal<TroopUnit, TrainingCardSelectedSignal>
    { }
}
