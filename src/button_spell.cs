/*
 * Drives one spell slot button: it shows a card's icon, a cooldown overlay and a glow, and turns
 * presses into a casting action. A long hold opens an info tip, and a short tap casts the spell
 * when the cooldown is zero. Enemy-targeted spells wait for a follow-up click on a dungeon block.
 * After a cast the slot empties. A slot restored with reINI counts its cooldown down once per
 * "event_BlockOpen" message, and each level lowers maxTimer by one.
 */
using UnityEngine;
using System.Collections;
using System;

public class button_spell : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite spr_border, spr_icon;
	[SerializeField]
	private tk2dTiledSprite spr_black;
	[SerializeField]
	private tk2dSpriteAnimator spr_anim;
	[SerializeField]
	private ParticleSystem ps_glow;

	public bool isLoading;

	public deck_cardInfo card;
	public int num, level = 1;
	private int maxTimer, _timer;

    [SerializeField]
	private tk2dUIItem uiItem;

	private bool isShowingTip;

	/// <summary>
	/// Setter clamps against the current maxTimer, so maxTimer must be set before timer is
	/// assigned.
	/// </summary>
	public int timer
	{
		get{ return _timer;}
		set{ _timer = Mathf.Clamp( value, 0 , maxTimer ); }
	}

//--------------------------------------
//init
//--------------------------------------	
	void OnEnable()	
	{ 
        Clean();
        // OnEnable clears the card, so a re-enabled slot behaves as empty until INI or reINI runs.
        uiItem.OnDown += click;
	}
	void OnDisable(){ uiItem.OnDown -= click; }
    //Clean
    public void Clean(){ this.card = null; }
    //upgrade SPELL
    public void UpgradeLevel()
    {
        level++;
        // Level stays within 1–5, so maxTimer is baseActivationTime minus 0 to 4.
        level = Mathf.Clamp( level , 1 , 5 );
        maxTimer = card.baseActivationTime - ( level - 1 );
        // An active cooldown is shortened by one tick immediately, besides the lower maxTimer.
        if( timer != 0 ){ spellTimer(); }
        spr_anim.AnimationCompleted += endAnim;
        spr_anim.gameObject.SetActive( true );
        spr_anim.Play();
    }
    //RETURN CARD
    public deck_cardInfo returnCard(){ return this.card; }
    //RENDER
	public void coRender()
	{
		if ( timer == 0 )
		{ 
			ps_glow.Play();
			spr_border.SetSprite ("icon_border");
			spr_black.gameObject.SetActive( false );
		}
		else
		{ 
			spr_border.SetSprite ("icon_borderGrey");
			spr_black.gameObject.SetActive( true );
			// Integer division runs before multiplication: maxTimer 3, timer 2 gives 100/3 = 33,
			// times 2 = 66.
			float tHEIGHT = 100 / maxTimer * timer;
			spr_black.dimensions =  new Vector2(100f ,tHEIGHT );
			spr_black.Build();
		}
	}
    //INI
    public void INI(deck_cardInfo card, int level = 1)
    {
        this.card = card;
        spr_border.SetSprite("icon_border");
        spr_icon.SetSprite(card.sprID);
        spr_icon.gameObject.SetActive(true);
        spr_anim.AnimationCompleted += endAnim;
        spr_anim.gameObject.SetActive(true);
        spr_anim.Play();
    }
    public void reINI(deck_cardInfo card, int _t, int level = 1)
    {
        this.card = card;
        this.level = level;
        // maxTimer is set before timer so the clamp uses this level's limit; base 5, level 2, _t 6
        // gives maxTimer 4 and timer 4.
        maxTimer = card.baseActivationTime - ( level - 1 );
        timer = _t;
        spr_border.SetSprite("icon_border");
        spr_icon.SetSprite(card.sprID);
        spr_icon.gameObject.SetActive(true);
        spr_anim.AnimationCompleted += endAnim;
        spr_anim.gameObject.SetActive(true);
        spr_anim.Play();

        coRender();
        
        // Only a slot still cooling down listens for block openings; spellTimer removes the
        // listener when it reaches zero.
        if( timer != 0 )
        {
            Messenger.AddListener("event_BlockOpen", spellTimer);
        }
    }

    void endAnim(tk2dSpriteAnimator spr, tk2dSpriteAnimationClip clip)
    {
        spr_anim.gameObject.SetActive(false);
        // Unsubscribing here keeps the handler from stacking, since every play adds it again.
        spr_anim.AnimationCompleted -= endAnim;
    }

	public void click()
	{
        // Presses are ignored while another spell is waiting for its target.
        if ( SpellController.Instance.choosingTarget ) { return; }
        StartCoroutine(coClick());
	}

	//--------------------------------------
	//-----CLICK
	IEnumerator coClick()
	{
		if( card != null )
		{
			// This local hold time hides the cooldown property; the cooldown is reached through
			// this.timer below.
			float timer = 0;

			Tween.Scale(gameObject, 1f , 1.15f, 0.1f,null,EasingType.Sine,Easing.EaseOut);
			while( Input.GetMouseButton( 0 ) )
			{ 
				timer += Time.deltaTime;
				// Holding past 0.2 seconds shows the tip once, and the release then counts as a
				// tip close rather than a cast.
				if( timer > 0.2f && !isShowingTip )
				{
					isShowingTip = true;
					Messenger.Broadcast<deck_cardInfo,button_spell>( "menuScrollSpell_showInfo" , card , this );
				}
				yield return 0;
			}

			if( isShowingTip )
			{
				if( Input.GetMouseButtonUp( 0 ) ){ Messenger.Broadcast( "menuScrollSpell_hideInfo" ); }
			}else{
				if( this.timer == 0 )
				{ 
    			    if( card.usedOn != "enemy" )
	    		    {
	                    Messenger.Broadcast<deck_cardInfo,Scroll_spell>( "menuScrollSpell_cast" , card , null );
                        BlockSpell();
				    }
                    else 
                    {
                        if( !SpellController.Instance.choosingTarget )
                        {
                            SpellController.Instance.ChooseEnemy();
                            StartCoroutine( chooseEnemy() );
                        }
                        
                    }
                }
			}
			Tween.Scale(gameObject, transform.localScale.x , 1f, 0.2f,null,EasingType.Sine,Easing.EaseOut);
			isShowingTip = false;
		}else{
			// An empty slot only gives a bounce in place of a cast.
			Tween.Scale(gameObject, transform.localScale.x , 1.1f, 0.15f,null,EasingType.Sine,Easing.EaseWithReturn);
		}
	}

    bool returnBlockName(string name)
    {
        if( !name.Contains("dBlock_") ) { return false; }
        return true;
    }
    //-----BLOCK SPELL
    void BlockSpell()
    {
        // Clearing the card empties the slot, so later presses take the empty-slot branch.
        card = null;
        spr_border.SetSprite ("icon_borderGrey");
        spr_icon.gameObject.SetActive( false );
    }

    //---SPELL TIMER
    void spellTimer()
    {
        float ogValue = spr_black.dimensions.y;
        // The clamped setter keeps timer from dropping below zero.
        timer--;
        float PDheight = 100 / maxTimer * timer;
            
        // The overlay height is animated from its current value to the new share of maxTimer.
        Tween.Fill(spr_black.gameObject, ogValue , PDheight, 0.15f,null,EasingType.Sine,Easing.EaseIn, TWEENSIDE.VERT);
        if( timer == 0 )
        {
            Messenger.RemoveListener("event_BlockOpen", spellTimer);
            spr_border.SetSprite ("icon_border");
            spr_black.gameObject.SetActive( false );
            spr_anim.AnimationCompleted += endAnim;
            spr_anim.gameObject.SetActive(true);
            spr_anim.Play();
        }
    }
//------ENEMY TARGETTING
    IEnumerator chooseEnemy()
    {
        bool clicked = false;
        // The delay keeps the press that started targeting from being read as the target pick.
        yield return new WaitForSeconds(0.2f);
        // Any mouse press ends targeting, whether or not a valid target was hit.
        while (!clicked) 
        {
            if( Input.GetMouseButtonDown(0) )
            {
                Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
                RaycastHit hit;
                if( Physics.Raycast(ray, out hit, Mathf.Infinity) )
                {
                    //BLOCK SPELL
                    string name = hit.collider.gameObject.name;
                    if( !returnBlockName(name) ){ clicked = true; yield break; }
                    // A name such as "dBlock_12" splits into "dBlock" and "12", so blockID is 12
                    // on the current floor.
                    string[] _tempString = name.Split('_');
                    int blockID = Convert.ToInt32(_tempString[1]);
                    block selectedBlock = gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor][blockID];
                    if(    selectedBlock.blockType == block.BLOCKTYPE.monster
                        || selectedBlock.blockType == block.BLOCKTYPE.boss
                        || selectedBlock.blockType == block.BLOCKTYPE.key
                        )
                    {
                        // Delegate inequality is true when openAction is anything other than this
                        // block's own free method.
                        if( selectedBlock.blockObject != null  && selectedBlock.openAction != new Action(selectedBlock.free) )
                        {
                            // The target monster is stored before the cast message, so a listener
                            // can read it.
                            MonsterClass.tempInstance = selectedBlock.blockObject.GetComponent<monsterPrefab>().MonsterClass;
                            Messenger.Broadcast<deck_cardInfo,Scroll_spell>("menuScrollSpell_cast", card, null);
                            BlockSpell();
                        }
                    }
                }
                clicked = true;
            }
            yield return 0;
        }
    }


}
