/*
 * Supplies battle data: troop counts per troop type from GetReadyTroops and in the settable
 * CurrentTroops, available resources, a cooldown time, the selected troop, and TroopPlaced to
 * report a placement.
 */
using System;
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IBattleInfoProvider
    {
        IPromise<Dictionary<TroopTypeEnum, int>> GetReadyTroops();

        IPromise SetupScoutInfo();

        Dictionary<TroopTypeEnum, int> CurrentTroops { get; set; }

        List<Resource> AvailableResources { get; }

        DateTime CooldownElapsedAt { get; }

        bool CanPlaceTroop { get; set; }

        TroopTypeEnum SelectedTroop { get; set; }

        void TroopPlaced();
    }
}
