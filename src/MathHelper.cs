/// <summary>
/// Holds float constants for pi and pi/2, a lerp computed in double precision, and a
/// repeated-multiplication helper.
/// </summary>
public static class MathHelper
{
	public const float Pi = 3.1415927f;

	public const float HalfPi = 1.5707964f;

	public static float Lerp(double from, double to, double step)
	{
		return (float)((to - from) * step + from);
	}

	/// <summary>
	/// Returns baseVal * i^(j-1). For example, (2, 3, 4) gives 2 * 27 = 54, and any j of 1 or less
	/// returns baseVal unchanged.
	/// </summary>
	public static int GeometricProgression(int baseVal, int i, int j)
	{
		int result = baseVal;
		for (int k = 0; k < j - 1; k++)
		{
			result *= i;
		}
		return result;
	}
}
