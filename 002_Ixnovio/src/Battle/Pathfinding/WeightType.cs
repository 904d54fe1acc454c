/*
 * This is a byte flags enum, so values combine bitwise: Wall | Diagonal is 12.
 */
using System;

namespace Ixnovio.Battle.Pathfinding {
    [Flags]
    public enum WeightType : byte {
        None     = 0,
        Building = 1 << 0,
        Empty    = 1 << 1,
        Wall     = 1 << 2,
        Diagonal = 1 << 3
    }
}
