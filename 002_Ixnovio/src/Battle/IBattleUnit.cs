/*
 * Extends a battle entry with movement: speed, progress, next grid position, unit state and claim
 * layer.
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;

namespace Ixnovio.Battle {
    public interface IBattleUnit : IBattleEntry {
        float RunningSpeed { get; }
        float MovementPercentage { get; }
        GridPosition NextGridPosition { get; }
        BattleUnitState State { get; }
        AttackTypeEnum ClaimLayer { get; }
    }
}
