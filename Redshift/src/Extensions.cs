/*
 * Extension helpers for strings, 2D vectors and System.Random: clipping text, finding the angle
 * from one point to another, drawing uniform, low-skewed or integer random values, and drawing
 * random booleans or ±1 signs.
 */
using System;
using Microsoft.Xna.Framework;

namespace Redshift
{
	public static class Extensions
	{

		public static string Truncate(this string original, int maxLength)
		{
			// Strings no longer than maxLength come back unchanged; "abcdef" with 3 gives "abc".
			if (original.Length > maxLength) { return original.Substring(0, maxLength); }
			return original;
		}

		public static float AngleTo(this Vector2 origin, Vector2 target)
		{

			// Math.Atan only spans -π/2..π/2, so this gives the slope's angle but not which way
			// along the line the target lies.
			double atan = Math.Atan((origin.Y - target.Y) / (origin.X - target.X));

			// When the target is left of or level with the origin the angle is turned half a turn:
			// origin (1,1) to target (0,0) gives π/4 − π = −3π/4.
			if (origin.X >= target.X) { atan -= MathHelper.Pi; }

			return MathHelper.WrapAngle((float)atan);

		}

		public static float FloatInRange(this Random random, float minimum, float maximum)
		{
			return ((float)random.NextDouble() * (maximum - minimum)) + minimum;
		}

		public static double DoubleInRange(this Random random, double minimum, double maximum)
		{
			return random.NextDouble() * (maximum - minimum) + minimum;
		}

		public static double WeighedDoubleInRange(this Random random, double minimum, double maximum)
		{
			// Drawing the upper bound at random first skews results toward minimum.
			return random.DoubleInRange(minimum, random.DoubleInRange(minimum, maximum));
		}

		public static float WeighedFloatInRange(this Random random, float minimum, float maximum)
		{
			return random.FloatInRange(minimum, random.FloatInRange(minimum, maximum));
		}


		public static int WeighedIntInRange(this Random random, double minimum, double maximum)
		{
			return (int)Math.Floor(random.WeighedDoubleInRange(minimum, maximum));
		}

		public static int IntInRange(this Random random, int minimum, int maximum)
		{
			int val = (int)Math.Floor(random.DoubleInRange(minimum, maximum + 1)); //maximum + 1 to make func inclusive
			// Caps the result at maximum, so IntInRange(2, 4) yields 2, 3 or 4.
			return (val < maximum ? val : maximum);
		}
	
		public static bool CoinToss(this Random random)
		{
			return random.NextDouble() < 0.5;
		}

		public static bool CoinToss(this Random random, double trueChance)
		{
			return random.NextDouble() < trueChance;
		}

		public static int CoinTossInversion(this Random random)
		{
			return (random.CoinToss() ? 1 : -1);
		}

		public static int CoinTossInversion(this Random random, double positiveChance)
		{
			return (random.CoinToss(positiveChance) ? 1 : -1);
		}

	}

}
