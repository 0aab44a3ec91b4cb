/*
 * Handles left-click presses on a craft button, gated by the current game layer, the inactive
 * flag, and a raycast from the main camera against this object's collider. An accepted press calls
 * click, which does nothing here, and schedules makeButtonActive after clickTime seconds.
 * changeSprite and hideSprite switch the icon between fully opaque and fully transparent.
 */
using UnityEngine;

public class Craft_button : MonoBehaviour
{
	public int button_layer;
	[SerializeField] tk2dSprite iconSprite;
    public float clickTime;
	public bool buttonPressed;
	public bool inactive;

	void Update ()
	{
		if (buttonPressed)
			return;

		if (Input.GetMouseButtonDown (0)) {

			if (checkLayer () && checkHit ()) {
				click ();
				Invoke ("makeButtonActive", clickTime);
			}
		}
	}

	/// <summary>
	/// Resets both this button's flag and the shared globalVals flag.
	/// </summary>
	public void makeButtonActive ()
	{
		buttonPressed = false;
		globalVals.buttonPressed = false;
	}

	protected bool checkLayer ()
	{
		if (button_layer == gameState.Instance.gameLayer) {
			return true;
		}

		return false;
	}

	protected bool checkHit ()
	{
		if (this.collider == null)
			return false;

		if (inactive)
			return false;

		RaycastHit hitInfo;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		// Only this object's collider is tested, so other colliders in front do not block the hit.
		bool hitCheck = this.collider.Raycast (ray, out hitInfo, 100000000.0f);

		return hitCheck;
	}



	public void click ()
	{
		
	}


	public void changeSprite (string id)
	{
		iconSprite.SetSprite (id);

		iconSprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
	}

	public void hideSprite ()
	{
		iconSprite.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
	}


}
