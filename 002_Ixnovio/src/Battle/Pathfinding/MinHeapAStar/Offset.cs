namespace Ixnovio.Battle.Pathfinding.MinHeapAStar
{
	/// <summary>
	/// One step of a movement pattern, in cells.
	/// </summary>
	public struct Offset
	{
		public readonly int X;
		public readonly int Y;

		public Offset(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
