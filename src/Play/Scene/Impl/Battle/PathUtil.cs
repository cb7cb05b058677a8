using System.Collections.Generic;

namespace Play.Scene.Impl.Battle
{
	public static class PathUtil
	{
		/// <summary>
		/// The shortest list of cells from `from` to `to`, `from` first, stepping to an edge neighbour
		/// that is at most one brick higher; null when there is none.
		/// </summary>
		public static List<int> Find(int[] grid, int row, int column, int from, int to)
		{
			int[] previous = new int[grid.Length];
			for(int i = 0; i < previous.Length; i++)
			{
				previous[i] = -1;
			}
			previous[from] = from;
			Queue<int> queue = new Queue<int>();
			queue.Enqueue(from);
			while(queue.Count > 0)
			{
				int position = queue.Dequeue();
				if(position == to)
				{
					List<int> path = new List<int>();
					for(int p = to; p != from; p = previous[p])
					{
						path.Insert(0, p);
					}
					path.Insert(0, from);
					return path;
				}
				int rowIndex = position / column;
				int columnIndex = position % column;
				int[] neighbours = {
					rowIndex > 0 ? position - column : -1,
					rowIndex < row - 1 ? position + column : -1,
					columnIndex > 0 ? position - 1 : -1,
					columnIndex < column - 1 ? position + 1 : -1,
				};
				foreach(int next in neighbours)
				{
					if(next >= 0 && previous[next] < 0 && grid[next] <= grid[position] + 1)
					{
						previous[next] = position;
						queue.Enqueue(next);
					}
				}
			}
			return null;
		}
	}
}
