/*
 * Base behaviour for roll-out menus. It subscribes to "menuScrollSpell_rollOut" and
 * "menuScrollSpell_rollIn". Roll-out raises the shared game layer, moves this menu's button onto
 * it, calls the virtual RenderMenu (empty here) and fades in the dungeon black field. Roll-in
 * lowers the layer, points the button back at roll-out, fades the field away and slides the menu
 * to START_POS over 0.4 s.
 */
using UnityEngine;

public class MenuScroll : MonoBehaviour
{
    public static bool isShowInfo = false;

    protected bool isOpened = false;

    [SerializeField]
    protected LayerMask layerMask;

    [SerializeField]
    protected Transform scroll_informer;

    [SerializeField]
    protected tk2dTextMesh scroll_informerName;

    [SerializeField]
    protected tk2dTextMesh scroll_informerDescription;

    [SerializeField]
    protected tk2dTiledSprite bg_scroll;

    [SerializeField]
    protected tk2dTextMesh emptyText;

    public button_scale selfButton;

    /// <summary>
    /// Set by roll-in; this class never clears it, so later roll-in calls return early until
    /// something else resets it.
    /// </summary>
    public bool isRolling = false;

    protected float cellSize = 116;
    protected float offset_top = 30;
    protected float offset_down = 35;
    protected float extra_offset = 58;

    protected float extra_offsetIcons = 15;

    /// <summary>
    /// Local position that roll-in slides the menu back to.
    /// </summary>
    protected Vector3 START_POS = new Vector3(100, 0, -3);
    protected Vector3 START_POS_ARTIFACTS = new Vector3(538, 0, -3);

    public virtual void OnEnable()
    {
        Messenger.AddListener("menuScrollSpell_rollOut", menuScrollSpell_rollOut);
        Messenger.AddListener("menuScrollSpell_rollIn", menuScrollSpell_rollIn);
    }

    public virtual void OnDisable()
    {
        Messenger.RemoveListener("menuScrollSpell_rollOut", menuScrollSpell_rollOut);
        Messenger.RemoveListener("menuScrollSpell_rollIn", menuScrollSpell_rollIn);
    }

    public virtual void menuScrollSpell_rollOut()
    {
        // Each roll-out raises gameLayer by one and each completed roll-in lowers it by one, so
        // the two must stay paired.
        gameState.Instance.gameLayer++;
        selfButton.button_layer = gameState.Instance.gameLayer;
        RenderMenu();
        guiController.Instance.blackField_dungeon.gameObject.SetActive(true);
        Tween.ChangeAlpha<tk2dBaseSprite>(guiController.Instance.blackField_dungeon.gameObject, 0, 0.5f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
    }

    public virtual void menuScrollSpell_rollIn()
    {
        if (isRolling) return;
        isRolling = true;
        gameState.Instance.gameLayer--;
        selfButton.button_layer = gameState.Instance.gameLayer;
        // After rolling in, the same button sends the roll-out message again, so the next press
        // reopens the menu.
        selfButton.ACTION_ID = "menuScrollSpell_rollOut";
        
        Tween.ChangeAlpha<tk2dBaseSprite>(guiController.Instance.blackField_dungeon.gameObject, 0.5f, 0, 0.2f, null, EasingType.Sine, Easing.EaseIn);
        Tween.MoveLerp(transform, transform.localPosition, START_POS, 0.4f, null, EasingType.Sine, Easing.EaseIn, false);
    }

    public virtual void RenderMenu()
    {

    }
}
