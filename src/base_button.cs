/*
 * Turns a sprite into a tappable button. On start it finds its sprite, shows the toggle-off frame
 * and builds a box collider from the sprite's size if none exists. Each frame, a left-mouse press
 * counts only when the button's layer matches the game's current layer and a ray from the main
 * camera through the pointer hits the collider with no tap block active. A counted press plays a
 * click sound and calls click to set the local and global pressed flags. It then schedules
 * makeButtonActive after clickTime seconds to clear them, so presses in between are ignored.
 */
using UnityEngine;

public class base_button : MonoBehaviour {

    public string ACTION_ID = "none";
    public int button_layer;

    /// <summary>
    /// Seconds between a counted press and makeButtonActive; until then Update returns early and
    /// ignores further presses.
    /// </summary>
    public float clickTime = 0.6f;

    public delegate void clickDelegate( );
    public event clickDelegate clickEvent;


    public tk2dSpriteCollectionData spriteData;
    public string spriteID_toggleOn;
    public string spriteID_toggleOff;
    public string spriteID_inactive;
    private bool initialized;


    public tk2dBaseSprite selfSprite;

    public bool ingnoreGlobalPause = true;
    public bool disallow;
    protected bool _inactive;
    /// <summary>
    /// When true, checkHit rejects every press.
    /// </summary>
    public virtual bool inactive{
        get{
            return _inactive;
        }set{
            _inactive = value;
        }
    }

    public bool buttonPressed;
    public virtual void OnEnable() {
        if (!initialized) {
            return;
        }

    }
    public virtual void OnDisable() {
        // Clears only the local pressed flag; globalVals.buttonPressed keeps its value.
        buttonPressed = false;
    }
   

    private void Start() {
        if (selfSprite == null) {
            selfSprite = (tk2dBaseSprite)transform.Find("sprite").GetComponent<tk2dBaseSprite>();
        }
        // check spriteData
        if (spriteData != null)
            selfSprite.SetSprite(spriteData, spriteID_toggleOff);

        // if the collider doesn't exist, we make one that is the size of the sprite
        if (gameObject.collider == null) {
            // Sliced sprites size the box from half their dimensions, so 200x80 gives extents of
            // 100x40; other sprites use the extents of their bounds, and both get a fixed depth
            // extent of 0.2.
            if ((selfSprite).GetType().ToString() == "tk2dSlicedSprite") {
                tk2dSlicedSprite s = selfSprite as tk2dSlicedSprite;
                var collider = gameObject.AddComponent<BoxCollider>();
                Vector2 dimensions = s.dimensions / 2f;

                Vector3 ex = (Vector3)dimensions;
                ex.z = 0.2f;

                collider.extents = ex;
            } else {
                var collider = gameObject.AddComponent<BoxCollider>();
                Bounds boundingBox = selfSprite.GetBounds();

                Vector3 ex = boundingBox.extents;
                ex.z = 0.2f;
                collider.extents = ex;
            }
        }
        childStart();
        initialized = true;
        clickEvent += endClick;
    }


    protected bool checkLayer(){
        if (button_layer == gameState.Instance.gameLayer){
            return true;
        }
        return false;
    }
    protected bool checkHit() {
        if (!ingnoreGlobalPause && globalVals.notAllowedToTapGlobal){
            return false;
        }
		if (globalVals.notAllowedToTapShop){
			return false;
		}
        if (collider == null) {
            return false;
        }
        if (inactive) {
            return false;
        }
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        bool c = collider.Raycast(ray, out hit, 100000000.0f);
        return c;
    }

	public virtual void childStart(){
        
    }

    void Update() {
        if (buttonPressed){
            return;
        }
        if (Input.GetMouseButtonDown(0) && checkLayer() && checkHit() && !buttonPressed){
            soundManager.playSound((AudioClip)Resources.Load("sounds/click"), 1, 1, false);
            click();
            Invoke("makeButtonActive",clickTime);
        }

    }

    public void makeButtonActive(){
        buttonPressed = false;
        globalVals.buttonPressed = false;
    }

    public virtual void hangleGraphics() {
        
    }

    public virtual void hangleGraphicsUp() {

    }

    public virtual void hangleGraphicsDown() {

    }

    public virtual void click() {
        globalVals.buttonPressed = true;
        buttonPressed = true;
        
    }
    public void endClick() {
    }
}
