/*
 * A toggle button adds or removes one save rune for crafting. Each click moves a rune between the
 * global saveRunesAmount counter and this button, and updates the icon, the add cross and the
 * amount label. Update handles the input: a left click counts only on the current game layer and
 * only on this button's collider. Check brings the visuals back in line with isSaveRuneAdded
 * whenever the button is enabled.
 */
using UnityEngine;
using ES2Types;

public class Btn_AddRuneCraft : MonoBehaviour
{
	public static Btn_AddRuneCraft btn;
	
	[SerializeField] private InformerAmountClass informAmountLeib;

	public int button_layer;
	public float clickTime;
	
	public bool buttonPressed;
	public bool inactive;

    [SerializeField]private tk2dSprite iconSprite;
    [SerializeField]private GameObject AddCross;
    public CraftClass _craftCLass;
    public bool isSaveRuneAdded;

	//---------EVENTS------------
	public void OnEnable()
	{
	    transform.localScale = new Vector3(1, 1, 1);
		// The static btn always points at the most recently enabled instance.
		btn = this;
        Check();
	}
	
	private void Update()
	{
		// While buttonPressed is set, all input is ignored; makeButtonActive clears it clickTime
		// seconds after a click.
		if(buttonPressed)
			return;
			
		if (Input.GetMouseButtonDown(0) && checkLayer() && checkHit())
		{
			click();
			Invoke("makeButtonActive", clickTime);
		}
	}
	
	public void makeButtonActive()
	{
	    buttonPressed = false;
        // Clears the global pressed flag as well as the local one.
        globalVals.buttonPressed = false;
	}
	protected bool checkLayer()
	{
	    if (button_layer == gameState.Instance.gameLayer)
			return true;
		return false;
	}
	protected bool checkHit()
	{
		if (collider == null)
			return false;
            
		if (inactive)
			return false;
			
	    RaycastHit hit;
	    Ray raypos = Camera.main.ScreenPointToRay(Input.mousePosition);
	    // Tests only this button's own collider, so other colliders in front of it do not block
	    // the click.
	    bool cast_mouse = collider.Raycast(raypos, out hit, 100000000f);
		return cast_mouse;
	}

    public void click()
    {
        // Adding needs at least one rune in stock; at zero the click does nothing. Removing puts
        // the rune back: with 2 runes, a click leaves 1 and rune_on, and a second click returns it
        // to 2.
        if (!isSaveRuneAdded)
        {
            if(globalVals.saveRunesAmount <= 0)
                return;
            
            AddCross.SetActive(false);
            iconSprite.SetSprite("rune_on");
            globalVals.saveRunesAmount--;
			informAmountLeib.UpdateAmount(globalVals.saveRunesAmount);
            isSaveRuneAdded = true;
        }
        else
        {
            AddCross.SetActive(true);
            iconSprite.SetSprite("rune_off");
            globalVals.saveRunesAmount++;
            isSaveRuneAdded = false;
			informAmountLeib.UpdateAmount(globalVals.saveRunesAmount);
        }
    }
    
    public void Check()
    {
        if (isSaveRuneAdded)
        {
            AddCross.SetActive(false);
            iconSprite.SetSprite("rune_on");
            isSaveRuneAdded = true;
		}else{
		    // With no rune added, the cross is shown only while saveRunesAmount is above zero,
		    // meaning a rune is available to add.
		    if (globalVals.saveRunesAmount > 0)
		    {
		        AddCross.SetActive(true);
		    }
		    else
		    {
		        AddCross.SetActive(false);
		    }
		    iconSprite.SetSprite("rune_off");
		    isSaveRuneAdded = false;		
			}
		informAmountLeib.UpdateAmount(globalVals.saveRunesAmount);
    }
    
    /// <summary>
    /// Resets only the visuals and the flag, and leaves saveRunesAmount and the label untouched.
    /// </summary>
    public void RemoveRune()
    {
        AddCross.SetActive(true);
        iconSprite.SetSprite("rune_off");
        isSaveRuneAdded = false;
    }
}
