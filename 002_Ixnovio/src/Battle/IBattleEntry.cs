/*
 * Combines health, ticking and attacking into one battle participant placed at a grid position.
 */
using Ixnovio.Grid;

namespace Ixnovio.Battle {
    public interface IBattleEntry : IBattleHasHealth, IBattleTickable, IBattleAttacker {
        GridPosition GridPosition { get; }
    }
}
