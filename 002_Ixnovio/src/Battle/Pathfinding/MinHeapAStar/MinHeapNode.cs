/*
 * Keeps A* candidates in a singly linked list sorted by ascending ExpectedCost, chained through
 * MinHeapNode.Next, so Pop always yields the cheapest node. It also supplies neighbour offset
 * sets: all eight surrounding cells, the four edge neighbours, or the four corners.
 */
using Ixnovio.Grid;

namespace Ixnovio.Battle.Pathfinding.MinHeapAStar
{
	internal sealed class MinHeap
	{
		private MinHeapNode _head;

		public bool HasNext => _head != null;

		public void Push(MinHeapNode node)
		{
			if (_head == null)
			{
				_head = node;
				return;
			}
			
			// Strict less-than means a node tied with the head goes behind it, so tied nodes keep
			// their insertion order.
			if (node.ExpectedCost < _head.ExpectedCost)
			{
				node.Next = _head;
				_head = node;
				return;
			}

			MinHeapNode it = _head;
			// Skips every node whose cost is at most the new one's. For costs 1, 3, 3, 5, a new
			// node with cost 3 lands between the second 3 and the 5.
			while (it.Next != null && it.Next.ExpectedCost <= node.ExpectedCost)
			{
				it = it.Next;
			}

			node.Next = it.Next;
			it.Next = node;
		}

		/// <summary>
		/// The head is used without a check, so callers must test HasNext first.
		/// </summary>
		public MinHeapNode Pop()
		{
			MinHeapNode temp = _head;
			_head = _head.Next;
			return temp;
		}
	}
	
	internal sealed class MinHeapNode
	{
		public GridPosition Position { get; }
		public float ExpectedCost { get; set; }
		public MinHeapNode Next { get; set; }

		public MinHeapNode(GridPosition position, float expectedCost)
		{
			Position = position;
			ExpectedCost = expectedCost;
		}
	}
	
	public static class MovementPatterns
	{
		public static readonly Offset[] Full = 
		{
			new Offset( -1, -1 ), new Offset( 0, -1 ), new Offset( 1, -1 ),
			new Offset( -1, 0  ),                      new Offset( 1, 0  ),  
			new Offset( -1, 1  ), new Offset( 0, 1  ), new Offset( 1, 1  ), 
		};

		public static readonly Offset[] LateralOnly =
		{
			new Offset( 0, -1  ),
			new Offset( -1, 0  ), new Offset( 1, 0  ),  
			new Offset( 0, 1  ),
		};

		public static readonly Offset[] DiagonalOnly =
		{
			new Offset( -1, -1 ),                      new Offset( 1, -1 ),  
			                      
			new Offset( -1, 1  ),                      new Offset( 1, 1  ), 
		};
	}
}
