// Stand-in for the Unity engine: Mathf, Random, Color and Rect.
namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = 1.401298E-45f;

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Asin(float f) { return (float)System.Math.Asin(f); }
		public static float Acos(float f) { return (float)System.Math.Acos(f); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
		// Halves round to the even number, as in Unity.
		public static int RoundToInt(float f) { return (int)System.Math.Round(f, System.MidpointRounding.ToEven); }
		public static float MoveTowards(float current, float target, float maxDelta) { return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta; }
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}
	}

	public static class Random
	{
		/// <summary>
		/// The generator starts from seed 0, so every run gives the same sequence until InitState
		/// is called, and System.Random gives other numbers than Unity's generator for the same
		/// seed; Unity also seeds itself differently at each start.
		/// </summary>
		static System.Random generator = new System.Random(0);

		public static void InitState(int seed) { generator = new System.Random(seed); }

		// Max is exclusive for ints (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		// Max is inclusive for floats.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f); } }
		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }

		/// <summary>
		/// Compares each channel exactly in this stub, unlike Unity, which counts two colors as
		/// equal when they differ by less than a small tolerance.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public override string ToString() { return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")"; }
	}

	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public override string ToString() { return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")"; }
	}
}
