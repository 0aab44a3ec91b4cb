/*
 * Gives a tk2d UI item press feedback. On press it can scale the whole object or just its sprite,
 * flash the sprite's color and swap to a pressed sprite; on release it swaps back. SetInactive
 * records a disabled state that blocks the sprite swaps and shows the disabled look, either with a
 * dedicated sprite or by hiding the object's hierarchy. Handlers attach in OnEnable and detach in
 * OnDisable, so hiding the hierarchy also stops input handling.
 */
using UnityEngine;

public class ButtonRender : MonoBehaviour
{

    public tk2dUIItem uiItem;   
    public bool isAnimatedButton;
    public string sprID_on;
    public string sprID_off;
    public string sprID_deactivated;
    public bool isSplashing;
    public bool isScaling;
    public float startSize = 1.0f;
    public float valToScale = 1.05f;
    public float timerDelay = 0.1f;
    public tk2dBaseSprite selfSprite;
    public bool isScalingSprite;
    /// <summary>
    /// Checked by Pressed and Left so a disabled button keeps its deactivated sprite while it is
    /// pressed.
    /// </summary>
    bool isInactive;
    public void SetInactive(bool inactive)
    {
        isInactive = inactive;

        // When inactive with no selfSprite, nothing changes at all. With a sprite but a null
        // sprID_deactivated, the whole hierarchy is hidden instead.
        if (isInactive && selfSprite != null)
        {
            if (sprID_deactivated != null)
            {
                selfSprite.SetSprite(sprID_deactivated);
            }
            else
            {
                gameObject.SetActiveRecursively(false);
            }
        }
        else if (!isInactive)
        {
            // Re-enabling restores the released sprite, or re-shows the hierarchy when there is no
            // sprite.
            if (selfSprite != null)
            {
                selfSprite.SetSprite(sprID_off);
            }
            else
            {
                gameObject.SetActiveRecursively(true);
            }
        }
    }


    #region HANDLING
    /// <summary>
    /// Awake runs before OnEnable, so the fallback lookup is done before the handlers are attached.
    /// </summary>
    void Awake()
    {
        if (uiItem == null)
        {
            uiItem = transform.GetComponentInChildren<tk2dUIItem>();          
        }
    }

    void OnEnable()
    {
        uiItem.OnDown += Pressed;
        uiItem.OnUp += Left;
    }

    void OnDisable()
    {
        uiItem.OnDown -= Pressed;
        uiItem.OnUp -= Left;
    }

    void Pressed()
    {
        if (isScaling)
        {            
            if (!isScalingSprite)
            {
                // With the defaults, scales 1.0 to 1.05 and back over 0.1 seconds.
                Tween.Scale<GameObject>(gameObject, startSize, valToScale, timerDelay, null, EasingType.Linear, Easing.EaseWithReturn);
            }
            else
            {
                Tween.Scale<GameObject>(selfSprite.gameObject, startSize, valToScale, timerDelay, null, EasingType.Linear, Easing.EaseWithReturn);
            }
            
        }
        if (isSplashing)
        {
            // Flashes from black to mid grey (0.5) and back over 0.3 seconds; this needs
            // selfSprite to be assigned.
            Tween.ChangeColor<tk2dBaseSprite>(selfSprite.gameObject, new Color(0,0,0,1), new Color(0.5f,0.5f,0.5f,1), 0.3f, null, EasingType.Sine, Easing.EaseWithReturn);
        }
        if (isAnimatedButton&&!isInactive)
        {
            
            // sprID_on is resolved to an id by name on each press.
            selfSprite.spriteId = selfSprite.GetSpriteIdByName(sprID_on);
        }
    }

    /// <summary>
    /// Runs on OnUp and restores sprID_off, mirroring the pressed sprite.
    /// </summary>
    void Left()
    {
        if (isAnimatedButton && !isInactive)
        {
            selfSprite.spriteId = selfSprite.GetSpriteIdByName(sprID_off);
        }
    }
    #endregion
}
