/*
 * Handles taps on a craft arrow button that is drawn with a tk2d sprite. Each frame, a press of
 * the left mouse button is accepted only when the button's layer matches the current game layer
 * and a ray from the main camera hits this object's own collider. An accepted press animates the
 * icon and schedules makeButtonActive after clickTime seconds. changeSprite and hideSprite switch
 * the icon between fully opaque and fully transparent.
 */
using UnityEngine;

public class Button_craftArrow : MonoBehaviour
{
	public int button_layer;
	[SerializeField] tk2dSprite iconSprite;
    public float clickTime;
	public bool buttonPressed;
	public bool inactive;
	public int side;

	void Update(){
		if (buttonPressed == true)
			return;

		if (Input.GetMouseButtonDown (0)) {

			if (checkLayer () == true && checkHit ()) {
				click ();
				// The method is called by name, so renaming makeButtonActive breaks this call
				// without a compile error.
				Invoke ("makeButtonActive", clickTime);
			}
		}

	}

	/// <summary>
	/// Clears both the local flag and the shared globalVals flag, so one click resets the global
	/// press state as well.
	/// </summary>
	public void makeButtonActive(){
		buttonPressed = false;
		globalVals.buttonPressed = false;

	}

	protected bool checkLayer(){
		if (button_layer == gameState.Instance.gameLayer) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// The ray is tested against this object's collider only, so overlapping objects do not block
	/// it; the very long distance means depth never makes it miss.
	/// </summary>
	protected bool checkHit(){

		if (this.collider == null)
			return false;

		if (inactive == true)
			return false;

		RaycastHit hitInfo;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		bool hitCheck = this.collider.Raycast (ray, out hitInfo, 100000000.0f);

		return hitCheck;
	}

	public void click(){
		// The icon is scaled from 1.0 toward 1.2 over 0.2 seconds with the EaseWithReturn easing.
		Tween.Scale<tk2dBaseSprite>(iconSprite.gameObject, 1.0f, 1.2f, 0.2f, null, EasingType.Linear, Easing.EaseWithReturn);
	}


	public void changeSprite(string id){
		iconSprite.SetSprite (id);

		// Alpha is forced back to 1 so that a sprite hidden earlier by hideSprite shows again.
		iconSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	public void hideSprite(){
		// Only alpha is zeroed, so the sprite and the collider stay in place.
		iconSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}

}
