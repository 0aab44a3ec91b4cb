/*
 * Shows a floating number that rises 80 units while popping in at scale 1.5. It then fades and
 * destroys itself about 0.61 s after INI.
 */
using UnityEngine;
using System.Collections;

public class NumberFlow_shield : MonoBehaviour
{
	[SerializeField]tk2dTextMesh tMesh_val;
	
	
	#region INI
	public void INI(int amount)
	{		
		tMesh_val.text=amount.ToString();
		StartCoroutine(coINI());
	}
	
	IEnumerator coINI()
	{
		Tween.MoveLerp(transform, transform.position, transform.position+ new Vector3(0, 80, 0), 0.4f, null, EasingType.Sine, Easing.EaseOut, false);
		Tween.Scale<GameObject>(gameObject, 0, 1.5f, 0.15f, null, EasingType.Sine, Easing.EaseOut);
		
		// Waits out the 0.4 s rise plus a small margin before fading.
		yield return new WaitForSeconds(0.4f+0.01f);
		
		Tween.ChangeAlpha<tk2dTextMesh>(tMesh_val.gameObject, 1, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		Destroy(gameObject);
	}
	#endregion 
}
