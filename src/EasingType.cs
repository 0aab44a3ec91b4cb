/// <summary>
/// Seven easing kinds; Step is zero, then Linear through Quintic.
/// </summary>
public enum EasingType
{
	Step,
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic
}
