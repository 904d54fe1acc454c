/*
 * Computes a matchmaking score by adding two parts: the citizen count times the citizen
 * multiplier, and for each building, a root score plus a per-level increase looked up by the
 * building's type.
 */
using Ixnovio.Communication.Protobuf;
using System.Collections.Generic;
using System.Linq;

namespace Ixnovio.MatchMaking
{
	public class MatchMaking
	{
		/// <summary>
		/// Gets the score.
		/// </summary>
		/// <returns>The score.</returns>
		/// <param name="scoreMultipliers">Score multipliers.</param>
		/// <param name="buildings">Buildings.</param>
		/// <param name="citizenCount">Citizen count.</param>
		public static uint GetScore(ScoreMultipliers scoreMultipliers, List<ParcelBuildingProto> buildings = null, int citizenCount = 0)
		{
			uint score = 0;

			// Citizen positive
			score += (uint)(citizenCount * scoreMultipliers.CitizenMultiplier);

			if (buildings != null)
			{
				foreach (var building in buildings)
				{
					// First throws InvalidOperationException when no multiplier entry matches the
					// building type.
					var buildingMultiplier = scoreMultipliers.BuildingMultipliers.First(b => b.Type == building.ParcelBuildingType);
					// Level 1 adds only RootScore. For example, RootScore 10, Multiplier 5 and
					// level 3 give 10 + 2×5 = 20.
					score += ((uint)(buildingMultiplier.RootScore + ((building.BuildingLevel - 1) * buildingMultiplier.Multiplier)));
				}
			}

			return score;
		}
	}
}
