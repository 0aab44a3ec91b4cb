using UnityEngine;

/// <summary>
/// Colour blend through hue, saturation and value, taking the short way round the hue circle;
/// alpha blends straight. A grey end has no hue of its own and takes the other end's.
/// </summary>
public static class Colorx
{
	public static Color Slerp(Color a, Color b, float t)
	{
		t = Mathf.Clamp01(t);
		Vector3 ha = ToHSV(a), hb = ToHSV(b);
		if (ha.y == 0f) ha.x = hb.x;
		if (hb.y == 0f) hb.x = ha.x;
		float dh = hb.x - ha.x;
		if (dh > 0.5f) dh -= 1f;
		if (dh < -0.5f) dh += 1f;
		float h = ha.x + dh * t;
		h -= Mathf.Floor(h);
		Color c = FromHSV(h, Mathf.Lerp(ha.y, hb.y, t), Mathf.Lerp(ha.z, hb.z, t));
		c.a = Mathf.Lerp(a.a, b.a, t);
		return c;
	}

	static Vector3 ToHSV(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), min = Mathf.Min(c.r, Mathf.Min(c.g, c.b)), d = max - min;
		float h = 0f;
		if (d > 0f)
		{
			if (max == c.r) h = (c.g - c.b) / d;
			else if (max == c.g) h = 2f + (c.b - c.r) / d;
			else h = 4f + (c.r - c.g) / d;
			h /= 6f;
			if (h < 0f) h += 1f;
		}
		return new Vector3(h, max > 0f ? d / max : 0f, max);
	}

	static Color FromHSV(float h, float s, float v)
	{
		float f = h * 6f;
		int i = Mathf.FloorToInt(f) % 6;
		f -= Mathf.Floor(f);
		float p = v * (1f - s), q = v * (1f - s * f), r = v * (1f - s * (1f - f));
		switch (i)
		{
		case 0: return new Color(v, r, p, 1f);
		case 1: return new Color(q, v, p, 1f);
		case 2: return new Color(p, v, r, 1f);
		case 3: return new Color(p, q, v, 1f);
		case 4: return new Color(r, p, v, 1f);
		default: return new Color(v, p, q, 1f);
		}
	}
}
