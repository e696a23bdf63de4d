// Stand-in for the Unity engine's Mathf, Random: plain working math, written for this project's build.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 180f / MathF.PI;
		internal const float Deg2Rad = MathF.PI / 180f;
		internal static readonly float Epsilon = float.Epsilon;

		public static float Abs(float f) => MathF.Abs(f);
		public static float Acos(float f) => MathF.Acos(f);
		public static float Atan2(float y, float x) => MathF.Atan2(y, x);
		public static float Ceil(float f) => MathF.Ceiling(f);
		public static float Log(float f) => MathF.Log(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Sin(float f) => MathF.Sin(f);
		internal static float Round(float f) => MathF.Round(f);
		internal static int RoundToInt(float f) => (int)MathF.Round(f);
		internal static float Sign(float f) => f >= 0f ? 1f : -1f;

		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

		public static bool Approximately(float a, float b) =>
			MathF.Abs(b - a) < MathF.Max(1e-6f * MathF.Max(MathF.Abs(a), MathF.Abs(b)), float.Epsilon * 8f);

		public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

		internal static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		internal static float MoveTowards(float current, float target, float maxDelta)
		{
			if (MathF.Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		internal static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0f, length);

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - MathF.Abs(t - length);
		}
	}

	public static class Random
	{
		static System.Random s_Rng = new System.Random();

		public static float value => (float)s_Rng.NextDouble();

		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>
		/// When max is below min this stub returns min, while Unity swaps the two bounds and draws
		/// from the swapped range.
		/// </summary>
		public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float sqr = p.sqrMagnitude;
					if (sqr > 1e-4f && sqr <= 1f)
						return p / MathF.Sqrt(sqr);
				}
			}
		}
	}
}
