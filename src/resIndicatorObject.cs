/*
 * Shows a sliding on-screen counter for one resource and applies a change to that resource.
 * resIndicatorObject spawns the pooled resIndicator near the camera and calls updateVals. The
 * updateVals coroutine shows the old amount, optionally waits, adds the delta to the counter in
 * gameVals, globalVals or TempGameVals, then redraws, blinks and spawns a floating +/- label.
 * Separately, OnEnable starts coUpdate, which slides the panel in, waits out timeToFade, slides it
 * out and returns it to the pool while clearing guiController's queue head and rIndicator.
 * Showcase mode stops that countdown and leaves removal to back or coBack.
 */
using System.Collections;
using UnityEngine;

public class resIndicatorObject {
	public resIndicator rIndicator;

    /// <summary>
    /// Spawns from the resIndicator pool at a fixed offset from the main camera, so the indicator
    /// appears relative to the current view.
    /// </summary>
    public resIndicatorObject(int val, bool immediate, bool isShowCase, resIndicator.TYPE type)
    {

        GameObject _rIndicator = res.pools["resIndicator"].Spawn(new Vector3(-615 + Camera.main.transform.position.x, 400 + Camera.main.transform.position.y, -70.28f), Quaternion.identity);
        rIndicator = _rIndicator.GetComponent<resIndicator>();
		rIndicator.updateVals(val,immediate,type);  
        // Set after spawning because OnEnable resets showcase to false; true keeps the indicator
        // on screen until back or coBack is called.
        rIndicator.showcase = isShowCase;
	}
}

public class resIndicator : MonoBehaviour {
	public tk2dSprite iconSprite;
	public tk2dTextMesh val;
	public int _val;
    public TYPE _type;
    public bool showcase = false;
	
	/// <summary>
	/// Seconds left before coUpdate slides the indicator out. It starts at 1 and grows by 0.3 with
	/// each value update, so two updates give 1.6 s in total, less whatever has already counted
	/// down.
	/// </summary>
	public float timeToFade = 1f;

	public enum TYPE {
		bombs,crystals,meat,heartContainer,banner,saveRunes,gold,carrots
	}
	
	/// <summary>
	/// Runs whenever the object is enabled, so a reused pooled object starts with a fresh timer and
	/// showcase off.
	/// </summary>
	public void OnEnable() {
		timeToFade = 1f;
        showcase = false;
	    StartCoroutine(coUpdate());
    }
	
	/// <summary>
	/// Stores the type first so avaregeUpdate can later redraw the same resource; the value change
	/// itself happens in the coroutine.
	/// </summary>
	public void updateVals(int toVal,bool immidiate, TYPE _type)  {
        this._type = _type;

		StartCoroutine(coUpdateVals(toVal,immidiate,_type));
	}


    /// <summary>
    /// Redraws the icon and current amount for the stored type without changing any counter; _type
    /// is bombs if updateVals was never called, as that is the enum's default.
    /// </summary>
    public void avaregeUpdate()
    {

        switch (_type)
        {
            case TYPE.bombs:
                iconSprite.SetSprite("icon_bomb");
                val.text = gameVals.Instance.bombs.ToString();
                val.Commit();
                break;

            case TYPE.crystals:
                iconSprite.SetSprite("hex_crystal_1_1");
                val.text = gameVals.Instance.crystals.ToString();
                val.Commit();
                break;

            case TYPE.meat:
                iconSprite.SetSprite("icon_meat_big");
                val.text = globalVals.meat_Amount.ToString();
                val.Commit();
                break;

            case TYPE.heartContainer:
                iconSprite.SetSprite("icon_heartContainer");
                val.text = (globalVals.heartContainer_amount + TempGameVals.heartsUsed).ToString();
                val.Commit();
                break;

            case TYPE.banner:
                iconSprite.SetSprite("hex_banner");
                val.text = TempGameVals.reputationAmount.ToString();
                val.Commit();
                break;


            case TYPE.saveRunes:
                iconSprite.SetSprite("hex_SaveRune");
                val.text = globalVals.saveRunesAmount.ToString();
                val.Commit();
                break;

            case TYPE.gold:
                iconSprite.SetSprite("icon_cash");
                val.text = globalVals.gold_Amount.ToString();
                val.Commit();
                break;

            case TYPE.carrots:
                iconSprite.SetSprite("hex_carrot");
                val.text = globalVals.carrot_amount.ToString();
                val.Commit();
                break;

        }

        StartCoroutine(tween.use.scaleBlink(val, 0.7f, 1f, 0.1f));
    }

    /// <summary>
    /// First shows the amount before the change. Then, after 0.3 s unless immidiate is set, it adds
    /// toVal to the matching counter and shows the new amount, so for toVal 5 the player sees 10
    /// change to 15.
    /// </summary>
    IEnumerator coUpdateVals(int toVal,bool immidiate,TYPE _type) {
       
		switch (_type) {
			case TYPE.bombs:
			    iconSprite.SetSprite("icon_bomb");
				val.text = gameVals.Instance.bombs.ToString();
				val.Commit();
				break;
				
				case TYPE.crystals:
			    iconSprite.SetSprite("hex_crystal_1_1");
			    val.text = gameVals.Instance.crystals.ToString();
			    val.Commit();
				break;
				
				case TYPE.meat:
				iconSprite.SetSprite("icon_meat_big");
				val.text = globalVals.meat_Amount.ToString();
				val.Commit();
				break;
				
				case TYPE.heartContainer:
				iconSprite.SetSprite("icon_heartContainer");
                val.text = (globalVals.heartContainer_amount + TempGameVals.heartsUsed).ToString();
				val.Commit();
				break;

            case TYPE.banner:
                iconSprite.SetSprite("hex_banner");
                val.text = TempGameVals.reputationAmount.ToString();
                val.Commit();
                break;


		case TYPE.saveRunes:
			iconSprite.SetSprite("hex_SaveRune");
			val.text = globalVals.saveRunesAmount.ToString();
			val.Commit();
			break;
			
		case TYPE.gold:
			iconSprite.SetSprite("icon_cash");
			val.text = globalVals.gold_Amount.ToString();
			val.Commit();
			guiController.Instance.txt_goldAmount.text = globalVals.gold_Amount.ToString();
			break;
		case TYPE.carrots:
			iconSprite.SetSprite("hex_carrot");
			val.text = globalVals.carrot_amount.ToString();
			val.Commit();
			break;
	}

		if (immidiate == false) {
            yield return new WaitForSeconds(0.3f);
        }

        // Extends the countdown so a burst of updates keeps the indicator visible.
        timeToFade += 0.3f;

		switch (_type) {
			case TYPE.bombs:
				gameVals.Instance.bombs += toVal;
				val.text = gameVals.Instance.bombs.ToString();
				val.Commit();
				break;

			case TYPE.crystals:
				gameVals.Instance.crystals += toVal;
				val.text = gameVals.Instance.crystals.ToString();
				val.Commit();
				break;

			// Meat is only redisplayed; toVal is not added to meat_Amount here.
			case TYPE.meat:
				val.text = globalVals.meat_Amount.ToString();
				val.Commit();
				break;

			case TYPE.heartContainer:
				// The displayed total adds TempGameVals.heartsUsed to the stored amount, matching
				// the first switch.
				globalVals.heartContainer_amount += toVal;
				iconSprite.SetSprite("icon_heartContainer");
				val.text = (globalVals.heartContainer_amount + TempGameVals.heartsUsed).ToString();
				val.Commit();
				break;

            case TYPE.banner:
                TempGameVals.reputationAmount += toVal;
                iconSprite.SetSprite("hex_banner");
                val.text = TempGameVals.reputationAmount.ToString();
                val.Commit();
                break;
	
		case TYPE.saveRunes:	
			globalVals.saveRunesAmount += toVal;
			val.text = globalVals.saveRunesAmount.ToString();
			val.Commit();
			break;
			
			case TYPE.gold:
			globalVals.gold_Amount += toVal;
			val.text = globalVals.gold_Amount.ToString();
			val.Commit();
			// Also keeps the gold text in guiController in step with the new amount.
			guiController.Instance.txt_goldAmount.text = globalVals.gold_Amount.ToString();
			break;
			
			case TYPE.carrots:
			globalVals.carrot_amount += toVal;
			val.text = globalVals.carrot_amount.ToString();
			val.Commit();
			// Writes only when the gmisc.rw file already exists; otherwise the new carrot count
			// stays in memory.
			if (ES2.Exists("gmisc.rw") == true) {
				ES2.Save(globalVals.carrot_amount, "gmisc.rw?tag=carrotAmount");
			}
			break;			
		}
		
		StartCoroutine(tween.use.scaleBlink(val,0.7f,1f,0.1f));
		
		// A change of zero spawns no floating label; a positive change gets a plus prefix in
		// green, a negative one an empty prefix in red.
		if (toVal > 0) {
            new BarValue_Handler("valuePriceAnimation","+",toVal,new Vector3(130, 885, -75.28f),BarValue_Handler.COLOR.Green);
		}
		else if (toVal < 0) {
            new BarValue_Handler("valuePriceAnimation",string.Empty,toVal,new Vector3(130, 885, -75.28f), BarValue_Handler.COLOR.Red);
		}
	}
	
	/// <summary>
	/// Slides in 315 units, then counts timeToFade down by frame time. Showcase ends the coroutine
	/// at once and skips the slide-out, the dequeue and the pool return, leaving those to back or
	/// coBack.
	/// </summary>
	IEnumerator coUpdate() {
		StartCoroutine(tween.use.Slide(gameObject.transform, gameObject.transform.position, new Vector3(gameObject.transform.position.x + 315, gameObject.transform.position.y, gameObject.transform.position.z), 0.15f));
        yield return new WaitForSeconds(0.2f);

        while (timeToFade > 0f) {
			timeToFade -= Time.deltaTime*1f;	
            
            if (showcase == true)
            {
                yield break;
            }

			yield return null;
		}
        
		StartCoroutine(tween.use.Slide(gameObject.transform, gameObject.transform.position, new Vector3(gameObject.transform.position.x - 315, gameObject.transform.position.y, gameObject.transform.position.z), 0.15f));

        // Slightly longer than the 0.15 s slide, so the object is not returned to the pool
        // mid-tween.
        yield return new WaitForSeconds(0.16f);
		// Removes the queue's head entry, whichever it is; throws InvalidOperationException on an
		// empty queue.
		guiController.Instance.indicatorsQueue.Dequeue();
		guiController.Instance.rIndicator = null;
		res.pools["resIndicator"].Unspawn(this.gameObject);
	}

    public void back(bool clearDestroy = false)
    {
        StartCoroutine(coBack(clearDestroy));
    }
	
	/// <summary>
	/// Slides out after 0.2 s and clears guiController.rIndicator; clearDestroy destroys the object
	/// instead of returning it to the pool. Unlike coUpdate, it does not touch indicatorsQueue.
	/// </summary>
	public IEnumerator coBack(bool clearDestroy = false) {
        yield return new WaitForSeconds(0.2f);

        StartCoroutine(tween.use.Slide(gameObject.transform, gameObject.transform.position, new Vector3(gameObject.transform.position.x - 315, gameObject.transform.position.y, gameObject.transform.position.z), 0.15f));

        yield return new WaitForSeconds(0.16f);
        guiController.Instance.rIndicator = null;
        if (clearDestroy == true)
        {
            Destroy(this.gameObject);
        }
        else
        {
            res.pools["resIndicator"].Unspawn(this.gameObject);
        }
	}

    /// <summary>
    /// Same as the other overload, with timer seconds added to the first wait: a timer of 1 gives
    /// 1.2 s.
    /// </summary>
    public IEnumerator coBack(float timer, bool clearDestroy = false) {
        yield return new WaitForSeconds(0.2f + timer);

        StartCoroutine(tween.use.Slide(gameObject.transform, gameObject.transform.position, new Vector3(gameObject.transform.position.x - 315, gameObject.transform.position.y, gameObject.transform.position.z), 0.15f));

        yield return new WaitForSeconds(0.16f);
        guiController.Instance.rIndicator = null;
        if (clearDestroy == true)
        {
            Destroy(this.gameObject);
        }
        else
        {
            res.pools["resIndicator"].Unspawn(this.gameObject);
        }
    }

}
