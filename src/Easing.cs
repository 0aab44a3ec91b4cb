using System;

/// <summary>
/// Shaping curves for Tween: each maps a step of 0..1 (clamped, since tweens overshoot 1 on their
/// last frame) to a lerp factor, with the curve family chosen by EasingType.
/// </summary>
public static class Easing
{
	public static float EaseIn(double linearStep, EasingType type)
	{
		double t = Clamp(linearStep);
		switch (type)
		{
		case EasingType.Step: return t < 0.5 ? 0f : 1f;
		case EasingType.Linear: return (float)t;
		case EasingType.Sine: return (float)(1.0 - Math.Cos(t * Math.PI * 0.5));
		default: return (float)Math.Pow(t, Power(type));
		}
	}

	public static float EaseOut(double linearStep, EasingType type)
	{
		double t = Clamp(linearStep);
		switch (type)
		{
		case EasingType.Step: return t < 0.5 ? 0f : 1f;
		case EasingType.Linear: return (float)t;
		case EasingType.Sine: return (float)Math.Sin(t * Math.PI * 0.5);
		default: return (float)(1.0 - Math.Pow(1.0 - t, Power(type)));
		}
	}

	public static float EaseInOut(double linearStep, EasingType type)
	{
		double t = Clamp(linearStep);
		if (t < 0.5)
			return EaseIn(t * 2.0, type) * 0.5f;
		return 0.5f + EaseOut(t * 2.0 - 1.0, type) * 0.5f;
	}

	/// <summary>
	/// Goes 0 to 1 at the half and back to 0, for pulses: out to the peak, then in on the way back.
	/// </summary>
	public static float EaseWithReturn(double linearStep, EasingType type)
	{
		double t = Clamp(linearStep);
		return EaseOut(t < 0.5 ? t * 2.0 : 2.0 - t * 2.0, type);
	}

	static double Clamp(double t)
	{
		return t < 0.0 ? 0.0 : (t > 1.0 ? 1.0 : t);
	}

	static int Power(EasingType type)
	{
		switch (type)
		{
		case EasingType.Quadratic: return 2;
		case EasingType.Cubic: return 3;
		case EasingType.Quartic: return 4;
		default: return 5;
		}
	}
}
