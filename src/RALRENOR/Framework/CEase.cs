namespace RALRENOR.Framework
{
	/// <summary>
	/// Easing curves over t in 0..1; the (from, to, t) forms map the curve onto that range, e.g.
	/// Cubic.InOut(1, 3, 0.5) gives 2.
	/// </summary>
	public static class CEase
	{
		public static class Cubic
		{
			public static float In(float t)
			{
				return t * t * t;
			}

			// Cubic ease out: (t-1)^3 + 1, so t = 0.5 already gives 0.875.
			public static float Out(float t)
			{
				t--;
				return t * t * t + 1f;
			}

			// Cubic ease in-out: half at t = 0.5, e.g. t = 0.25 gives s = 0.5 and 0.0625.
			public static float InOut(float t)
			{
				float s = t * 2f;
				if (s < 1f)
				{
					return .5f * s * s * s;
				}
				s -= 2f;
				return .5f * (s * s * s + 2f);
			}

			public static float In(float from, float to, float t) { return from + (to - from) * In(t); }
			public static float Out(float from, float to, float t) { return from + (to - from) * Out(t); }
			public static float InOut(float from, float to, float t) { return from + (to - from) * InOut(t); }
		}

		public static class Back
		{
			const float OVERSHOOT = 1.70158f;

			// Dips below from before rising to to.
			public static float In(float from, float to, float t)
			{
				return from + (to - from) * t * t * ((OVERSHOOT + 1f) * t - OVERSHOOT);
			}
		}
	}
}
