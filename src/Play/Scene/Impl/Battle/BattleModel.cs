/*
 * Board state for one round: stack heights, the piece's cell, the level and the revives used;
 * SetTarget and AddBricks change it and announce each change through the model's own events.
 */
using System;
using System.Collections.Generic;
using Common.Event;

namespace Play.Scene.Impl.Battle
{
	public static class BattleModelEvent
	{
		public const string TargetPositionUpdate = "target_position_update";
		public const string AddBricks = "add_bricks";
	}

	public class AddBricksData
	{
		public List<int> positions;
	}

	/// <summary>
	/// The board: Grid[position] is the height of the stack on a cell, position = rowIndex * Column
	/// + columnIndex.
	/// </summary>
	public class BattleModel : EventDispatcher
	{
		public BattleModel()
		{
			// On a 7 by 7 board there are 49 cells, and Reset puts the piece on row 3, column 3,
			// which is position 3 * 7 + 3 = 24.
			Row = 7;
			Column = 7;
			Grid = new int[Row * Column];
			Reset();
		}

		public int Row { get; private set; }
		public int Column { get; private set; }
		public int[] Grid { get; private set; }
		// The cell the piece stands on.
		public int TargetPosition { get; private set; }
		// Drops landed this round.
		public int Level { get; private set; }
		public int AdReviveCount { get; set; }

		public void Reset()
		{
			Array.Clear(Grid, 0, Grid.Length);
			Level = 0;
			AdReviveCount = 0;
			TargetPosition = GetPosition(Row / 2, Column / 2);
		}

		public void SetTarget(int position)
		{
			TargetPosition = position;
			Dispatch(BattleModelEvent.TargetPositionUpdate);
		}

		public int GetPosition(int rowIndex, int columnIndex)
		{
			return rowIndex * Column + columnIndex;
		}

		public void GetRowAndColumnIndex(int position, out int rowIndex, out int columnIndex)
		{
			// Position 24 gives row 24 / 7 = 3 and column 24 % 7 = 3.
			rowIndex = position / Column;
			columnIndex = position % Column;
		}

		// One revive a round.
		public bool CanAdRevive()
		{
			return AdReviveCount < 1;
		}

		public void AddBricks(List<int> positions)
		{
			foreach(int position in positions)
			{
				// Each position must be in 0 to Grid.Length - 1, or the array throws; a position
				// listed twice rises by two.
				Grid[position] += 1;
			}
			Level += 1;
			Dispatch(BattleModelEvent.AddBricks, new AddBricksData { positions = positions });
		}
	}
}
