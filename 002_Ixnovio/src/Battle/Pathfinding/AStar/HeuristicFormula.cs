namespace Ixnovio.Battle.Pathfinding.AStar {
    /// <summary>
    /// Summary : Enum with all heuristic formulas supported by the A* Path 
    /// Finding algorithm.         
    /// Manhattan : Best to use when agent is only movable in 4 directions.
    /// MaxDXDY : Best to use when movement are allowed in 8 directions
    /// DiagonalShortCut : Not fully tested, some bugs have been spotted. 
    /// Best to use when agent can also move in 8 directions but can cut corners
    /// Euclidean : Best to use when agent can move in any direction but do not
    /// want the pathfinder to Cutcorners. Straight line calculation between two
    /// points.
    /// EuclideanNoSQR : Same as Euclidean but skip the square root calculation.
    /// (Since it is CPU intensive!)
    /// Custom1 : To cheat the game :-) !
    /// </summary>
    public enum HeuristicFormula
    {
        /// <summary>
        /// Values start at 1, so a default HeuristicFormula of 0 matches no named member. The
        /// explicit numbers keep stored values stable if members are reordered.
        /// </summary>
        Manhattan       = 1,
        MaxDXDY         = 2,
        DiagonalShortCut= 3,
        Euclidean       = 4,
        EuclideanNoSQR  = 5,
        Custom1         = 6
    }
}
