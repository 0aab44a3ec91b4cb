/*
 * Implements a sprite button on top of base_button, changing its sprite as it is pressed and
 * firing a Messenger event when released over the button. The inactive property either swaps in a
 * deactivated sprite or hides the whole object. A click starts a coroutine that tracks the pointer
 * each frame until the mouse is released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("MelriFen/GUI/button_sprite")]
public class button_sprite : base_button {
	public string spriteID_deactivated;

	public override bool inactive
	{
		get
		{
            return _inactive;
        }
		set
		{
			_inactive = value;
			
			// When turning inactive, a deactivated sprite id is used if one is set; otherwise the
			// whole object is hidden.
			if (_inactive && selfSprite != null)
			{
				if (!string.IsNullOrEmpty(spriteID_deactivated))
				{
					
					selfSprite.SetSprite(spriteID_deactivated);
					return;
				}
				
				gameObject.SetActiveRecursively(false);

				return;
			}
			
			// The object is reactivated if it was hidden; when selfSprite is set it also gets the
			// off sprite back.
			if (!_inactive)
			{
				if (selfSprite != null)
				{
					if (!gameObject.active)
						gameObject.SetActiveRecursively(true);
					selfSprite.SetSprite(spriteID_toggleOff);
					return;
				}
                
				gameObject.SetActiveRecursively(true);
				
			}
			
		}
	}

    public void updateSprite()
    {
        selfSprite.SetSprite(spriteID_toggleOff);
    }


	public override void click()
	{
		base.click ();
		
		StartCoroutine (coClick ());
    }

    /// <summary>
    /// Runs once per frame until the mouse is released; the sprite follows whether the pointer is
    /// over the button.
    /// </summary>
    IEnumerator coClick(){

		while (true) {
			handleGraphics (checkHit ());
			if (Input.GetMouseButtonUp (0)) {



				// A release over the button broadcasts ACTION_ID only if the Messenger event table
				// has an entry for it; a release anywhere ends the loop.
				if (checkHit ()) {
					if (Messenger.eventTable.ContainsKey (ACTION_ID)) {
						Messenger.Broadcast (ACTION_ID);
					}

					handleGraphics (false);
				}

				break;
			}

			yield return 0;
		}


	}


	public void handleGraphics(bool onHold){

		// The deactivated sprite takes priority over the hold state; then the toggleOn sprite is
		// shown while held over the button, and toggleOff otherwise.
		if (inactive && !string.IsNullOrEmpty(spriteID_deactivated)) {

			selfSprite.spriteId = selfSprite.GetSpriteIdByName (spriteID_deactivated);
			return;
		}

		if (onHold) {
			selfSprite.spriteId = selfSprite.GetSpriteIdByName (spriteID_toggleOn);
            return;
        }


		if (!onHold) {
			selfSprite.spriteId = selfSprite.GetSpriteIdByName (spriteID_toggleOff);
			return;
		}



	}

}
