/*
 * Holds a from colour and a to colour that bound a range.
 */
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
	public class ColorRange
	{
		public Color from;
		public Color to;

		public ColorRange(Color from, Color to)
		{
			this.from = from;
			this.to = to;
		}
	}
}
