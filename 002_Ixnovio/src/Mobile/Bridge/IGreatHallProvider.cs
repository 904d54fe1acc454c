/*
 * Exposes great hall state: tax boost timing, citizen timing and count, hall level, last tax
 * collection, tax rate, boost multiplier, maximum tax duration, tax reserve and scout cost. Most
 * of these pair a promise-returning getter with a change event. Setup takes a GreatHallInfo or
 * returns a promise.
 */
using System;
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using UnityEngine;

namespace Ixnovio.Mobile.Bridge {
    public interface IGreatHallProvider {
        IPromise<DateTime> GetNextTaxBoostAvailableAt();
        event NextTaxBoostAvailableAtEventHandler OnNextTaxBoostAvailableAtChanged;

        IPromise<DateTime> GetTaxBoostStartedAt();
        event TaxBoostStartedAtEventHandler OnTaxBoostStartedAtChanged;

        IPromise<DateTime> GetNextCitizenAvailableAt();
        event NextCitizenAvailableAtEventHandler OnNextCitizenAvailableAtChanged;

        IPromise<uint> GetCitizenCount();
        event CitizenCountEventHandler OnCitizenCountChanged;

        IPromise<uint> GetGreatHallLevel();
        event GreatHallLevelEventHandler OnGreatHallLevelChanged;

        IPromise<DateTime> GetTaxLastCollectedAt();
        event LastTaxCollectionEventhandler OnLastTaxCollectionChanged;

        IPromise<uint> GetCitizenTaxRate();
        event CitizenCountEventHandler OnCitizenTaxRateChanged;

        IPromise<uint> GetTaxBoostMultiplier();

        IPromise<float> GetTaxMaxDuration();

        IPromise<bool> PlayerHasGreatHall();

        /// <summary>
        /// SetNextCitizenAvailableAt, SetTaxReserve and SetGreatHallLevel return nothing, unlike
        /// the promise-based getters.
        /// </summary>
        void SetNextCitizenAvailableAt(DateTime nextCitizenAvailableAt);
        IPromise<int> GetTaxReserve();
        void SetTaxReserve(int newTaxReserve);
        event TaxReserveEventHandler OnTaxReserveChanged;
        /// <summary>
        /// Takes both the new level and the time after which that level becomes available.
        /// </summary>
        void SetGreatHallLevel(uint newLevel, DateTime levelAvailableAfter);

        IPromise<System.Collections.Generic.List<Resource>> GetScoutCost();
        event ScoutCostEventHanlder OnScoutCostChanged;

        /// <summary>
        /// Creating a citizen, collecting tax and both boosts are promise-based actions; the two
        /// boosts resolve to an AdInstance.
        /// </summary>
        IPromise CreateCitizen();
        IPromise<CollectedTax> CollectTax();
        IPromise<AdInstance> BoostCollectTax();
        IPromise<AdInstance> BoostTaxProduction();

        void Setup(GreatHallInfo greatHallInfo);
        IPromise Setup();
    }

    public delegate void ScoutCostEventHanlder(IEnumerable<Resource> scoutCosts);
    public delegate void TaxReserveEventHandler(int newTaxReserve);
}
