using UnityEngine;

/// <summary>
/// Label that shows an amount (the runes left beside the craft rune slot) and blinks on change.
/// </summary>
public class InformerAmountClass : MonoBehaviour
{
	public tk2dTextMesh tMesh_amount;

	public void UpdateAmount(int amount)
	{
		creatureGUI.SetText(tMesh_amount, amount.ToString());
		Tween.Scale<GameObject>(tMesh_amount.gameObject, 1f, 1.2f, 0.15f, null, EasingType.Sine, Easing.EaseWithReturn);
	}
}
