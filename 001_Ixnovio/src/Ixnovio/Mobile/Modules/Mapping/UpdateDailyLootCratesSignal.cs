/*
 * Zenject signal that passes a UInt32 and a DateTime to its listeners.
 */
using System;
using Ixnovio.Api.Poco;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping {

    public class UpdateDailyLootCratesSignal : Signal<UInt32, DateTime, UpdateDailyLootCratesSignal> {

    }
}
