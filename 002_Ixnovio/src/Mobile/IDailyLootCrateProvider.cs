/*
 * Serves the daily loot crate: when it is next available and its bonus stack, each with a change
 * event. It also gives the crate building type for each bonus stack value, either all at once as a
 * dictionary or one by key. Collecting resolves to a DailyLootCrateCollection, the same type Setup
 * accepts.
 */
using System;
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile {

    public delegate void DailyLootCrateAvailableAtEventHandler(DateTime newDailyLootCrateAvailableAt);
    public delegate void DailyLootCrateBonusStackEventHandler(uint newDailyLootCrateBonusStack);

    public interface IDailyLootCrateProvider {
        IPromise<DateTime> GetDailyLootCrateAvailableAt();
        event DailyLootCrateAvailableAtEventHandler OnDailyLootCrateAvailableAtChanged;

        IPromise<uint> GetBonusStack();
        event DailyLootCrateBonusStackEventHandler OnBonusStackChanged;
        IPromise<IDictionary<uint,BuildingTypeEnum>> GetBonusStackTypes();
        IPromise<BuildingTypeEnum> GetBonusStackType(uint bonusStack);

        IPromise<DailyLootCrateCollection> CollectDailyLootCrate();

        void Setup(DailyLootCrateCollection dailyLootCrateCollection);
        IPromise Setup();
    }
}
