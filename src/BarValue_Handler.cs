/*
 * Spawns a pooled text object at a position, tinted green or red, showing the sign followed by the
 * amount.
 */
using UnityEngine;

public class BarValue_Handler
{
	public enum COLOR {Green = 0, Red = 1};

	public BarValue_Handler( string id, string sign, int amount, Vector3 pos, COLOR col )
	{
		// Black stays if col matches neither case.
		Color color = new Color( 0, 0, 0, 1 );
		switch(col)
		{
			case COLOR.Green : color = new Color( 0.47f, 1f, 0f, 1f ); break;
			case COLOR.Red : color = new Color( 1f, 0f, 0f, 1f ); break;
		}

		GameObject score = res.pools[id].Spawn(pos, Quaternion.identity);
		score.GetComponent<tk2dAnimationAdapter>().colorTxt1 = color;
		// A sign of "+" and an amount of 5 give "+5".
		score.GetComponent<textHandler>().SetText(sign + amount);
	}
}
