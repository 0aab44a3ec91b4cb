/*
 * Shows a text message over a background, fading both in, and fades them out before turning the
 * object off. SetText activates the object and sets the text. RemoveText fades both out. The
 * fade-out ends by deactivating the object.
 */
using UnityEngine;
using System.Collections;

public class LoaderScript : MonoBehaviour {

	[SerializeField] private GameObject obj_bg;
	[SerializeField] private BoxCollider collider;
	[SerializeField] private tk2dTextMesh tMesh_description;
	
	void Start ()
	{
		
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	/// <summary>
	/// Checks once per frame until the left button is pressed, then fades out. It does nothing
	/// unless a caller starts it as a coroutine.
	/// </summary>
	public IEnumerator coCheckForClick()
	{
		while(true)
		{
			if(Input.GetMouseButtonDown(0))
				break;
				
			yield return 0;
		}
		
		RemoveText(false);
	}
	
	public void SetText(string text, bool replaceText = false)
	{
		gameObject.SetActive(true);
		tMesh_description.text = text;
		// Sizes the mesh's character limit to this string so the whole text can show.
		tMesh_description.maxChars = text.Length;
		tMesh_description.Commit();
		
		// With replaceText true the text changes without a new fade-in, keeping the current alpha.
		if(!replaceText)
		{
			Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0.0f, 0.8f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
			Tween.ChangeAlpha<tk2dTextMesh>(tMesh_description.gameObject, 0.0f, 1.0f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
		}
	}
	
	public void RemoveText(bool isImmidiate = false)
	{
		if(!isImmidiate)
		{
			Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0.8f, 0.0f, 0.2f, null, EasingType.Sine, Easing.EaseIn);
			// Only the text fade passes DeactivateObject, so the object turns off when this fade
			// completes.
			Tween.ChangeAlpha<tk2dTextMesh>(tMesh_description.gameObject, 1.0f, 0.0f, 0.2f, DeactivateObject, EasingType.Sine, Easing.EaseIn);
		}
		else
		{
			// The immediate path still tweens, over 0.01 seconds, so deactivation still arrives
			// through the completion callback.
			Tween.ChangeAlpha<tk2dBaseSprite>(obj_bg, 0.8f, 0.0f, 0.01f, null, EasingType.Sine, Easing.EaseIn);
			Tween.ChangeAlpha<tk2dTextMesh>(tMesh_description.gameObject, 1.0f, 0.0f, 0.01f, DeactivateObject, EasingType.Sine, Easing.EaseIn);
		}
	}
	
	private void DeactivateObject()
	{
		gameObject.SetActive(false);
	}
}
