/*
 * Models one tile of a grid dungeon as a plain class; its coroutines and tweens run on singleton
 * MonoBehaviours such as gameState.Instance. Content is assigned once, while initAction is still
 * INIT_free, through chooseBlock, chooseType, chooseRandomType or INIT_wire. initAction spawns
 * that content when the tile opens, and openAction then handles taps on the opened tile, usually
 * taking the content and falling back to free. A tap goes through click into coClicked, which
 * lowers hp; the hp setter calls open() at zero, and open() runs initAction, redraws the sprite
 * and reveals neighbours. Cross marks, counted in crossed and added by AddBlocks and removed by
 * RemoveBlocks, stop a tile from being tapped or opened. Objects the tile owns are keyed in
 * TempObjectsDict and disposed through tempObject.deleteObject, either by their handlers or all at
 * once in resetBlock.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 

/// <summary>
/// One tile of the dungeon grid: its scene objects, hit points, content actions and cross-mark
/// count. Other code reaches neighbours through dungeonGenerator's per-floor lists, which store
/// tiles row by row at index y * num_x_blocks + x. The class derives from nothing, so every
/// coroutine in it is started on a MonoBehaviour singleton instead of on the tile.
/// </summary>
public class block {
	/// <summary>
	/// Kind of content the tile holds, compared by the neighbour checks (key, monster, levelDoor,
	/// stairs, hole) and by powerUps (goldenBlock). Inside this class only goldenBlock, lever and
	/// empty are ever assigned; resetBlock writes empty back.
	/// </summary>
	public enum BLOCKTYPE {
		empty,
		gold,
		lever,
		key,
		boss,
		monster,
		trap,
		idol,
		treasure,
		stairs,
		levelDoor,
		none,
		hole,
		buffBlock,
		goldenBlock,
		ally,
		curse,
		misc
	} 

	/// <summary>
	/// Sprite family used by generateSprite. The enum name does two jobs: it is the key into the
	/// dungeon's spec table, which gives the variant count, and it is the prefix of the sprite
	/// name. For example, normal with variant 2 is drawn as "normal_2". The value none means no
	/// type has been recorded yet.
	/// </summary>
	public enum SPRITETYPE {
		none,
		normal,
		cornerDown,
		cornerUP,
		border,
		borderTop,
		borderDown,
		opened,
		spec,
		miscObject,
		floorHole,
		floorSide,
		floorCorner
	}
	/// <summary>
	/// Per-tile callbacks. coClicked raises them on every hit, not only the breaking one, and
	/// RevealTrap raises them once. The field starts as an empty delegate so it can be invoked
	/// without a null check. GetGold and the power-up handlers add themselves and remove themselves
	/// after they pay out.
	/// </summary>
	public globalDelegate localEvent_openBlock = delegate{};
	/// <summary>
	/// Z depth of a closed tile. INIT_free and most INIT_ methods move the tile here, open() moves
	/// it to 98 and INIT_trapSave uses 98.9, so opened tiles sit in front of closed ones.
	/// </summary>
	private const int layerFREEBLOCK = 99;
	private const int WIRECHANCE = 15;
	private const string sprID_openedBlock = "hex_open_1_1";
	private const string sprID_closedBlock = "hex_closed_1_1";
	public BLOCKTYPE blockType;
	/// <summary>
	/// Owned objects kept without a name. resetBlock disposes of them and clears the list; nothing
	/// else here adds to it.
	/// </summary>
	public List<tempObject> TempObjects = new List<tempObject>();
	/// <summary>
	/// Owned objects keyed by role, for example "crossMark", "hex_wire", "monsterPrefab" or
	/// "blockMisk", so handlers can find, hide or dispose of a specific one. Dictionary.Add throws
	/// on a duplicate key, which is why several INIT methods delete and remove an existing detector
	/// or trap marker before adding their own.
	/// </summary>
	public Dictionary<string,tempObject> TempObjectsDict = new Dictionary<string,tempObject>();
  
	/// <summary>
	/// Depths come from outside the class. Content objects spawn at depthZ_sprite plus small
	/// per-type offsets, and resetBlock puts the tile back at depthZ_block.
	/// </summary>
	public float depthZ_obj;
	public float depthZ_sprite;
	public float depthZ_block;
	/// <summary>
	/// Pool key for the break effect spawned by coClicked and RevealTrap. init_toughBlock switches
	/// it to the metal effect and resetBlock restores this default.
	/// </summary>
	public string tileDieEffectID = "box_death";
	/// <summary>
	/// Root object of the tile. Shaking, depth changes and every grid-relative effect position are
	/// taken from its transform.
	/// </summary>
	public GameObject selfObject;
	public tk2dSprite selfSprite;
	public tk2dSprite misc_objSprite;
	/// <summary>
	/// Content object spawned by an INIT_ method, such as a coin, monster, altar or chest. Handlers
	/// that take the content set it to null; effects and tutorials are placed relative to it or to
	/// the tile itself.
	/// </summary>
	public GameObject blockObject;
	public GameObject wireObject;
	public GameObject misc_obj;
	/// <summary>
	/// Set by open(), by CoDelayeDOpen and by RevealTrap. Once set, click runs openAction directly
	/// instead of starting another hit, and AddBlocks, RemoveBlocks, RevealBlock and the Reveal
	/// detectors all skip the tile.
	/// </summary>
	public bool opened;
	/// <summary>
	/// An undiscovered tile ignores taps until RevealBlock or openUndiscovered clears the flag.
	/// </summary>
	public bool undiscovered;
	/// <summary>
	/// Number of cross marks on the tile. Any nonzero count makes click and open() return early, so
	/// the tile stays shut until RemoveBlocks brings the count back to 0.
	/// </summary>
	public int crossed = 0;
	/// <summary>
	/// Runs once when the tile opens and spawns the content. INIT_free doubles as the marker for a
	/// tile with no content: checkIfFree, chooseType and chooseRandomType all compare against it.
	/// </summary>
	public Action initAction;
	/// <summary>
	/// Runs on each tap after the tile has opened. Handlers that take their content reset it to
	/// free so later taps do nothing.
	/// </summary>
	public Action openAction;
	/// <summary>
	/// Holds the real open action while a wire gates the tile; openWire copies it back into
	/// openAction.
	/// </summary>
	public Action tempOpenAction;
	/// <summary>
	/// Recorded by the first generateSprite call and used by the no-argument overload. resetBlock
	/// leaves these two fields as they are.
	/// </summary>
	SPRITETYPE tempSpriteType;
	bool tempFlip;
	private bool isDizzling;
	/// <summary>
	/// Backing field for hp. The default 1 means a single hit opens a normal tile.
	/// </summary>
	private int _hp = 1;
	private string[] hitSounds = new string[]{"hit 1", "hit 2"};
	private string[] coinDrops = new string[]{"coin_drop1", "coin_drop2"};
	/// <summary>
	/// Grid column and row. They give the flat index y * num_x_blocks + x and the content position
	/// 78.2 + x * 121.5, 210 + y * 123.
	/// </summary>
	public int current_piece_xpos;
	public int current_piece_ypos;
	/// <summary>
	/// Set outside this class. Only currentColumn is read here, in checkForCorners.
	/// </summary>
	public int currentColumn;
	public int currentRow ;
	/// <summary>
	/// Compared with gameState's current layer by checkLayer, so taps on a tile from another layer
	/// are ignored.
	/// </summary>
	public int gameLayer;
	public Vector3 basePos;
	/// <summary>
	/// Static list shared by every tile. RevealTrap appends to it just before calling the
	/// controller's checkUndiscoveredBlocks; nothing in this class removes entries.
	/// </summary>
	public static List<block> openedUndiscoveredBlocks = new List<block>();

	/// <summary>
	/// Wires a tile to its scene object. It starts empty (INIT_free and free) and remembers its
	/// spawn position as the rest point for shaking.
	/// </summary>
	public block(GameObject selfObject, int x, int y){
		this.selfObject		= selfObject;
		// Transform.Find returns null when there is no child called "sprite", and GetComponent
		// would then throw, so the tile object needs that child.
		selfSprite			= selfObject.transform.Find("sprite").GetComponent<tk2dSprite>();
		selfSprite.renderer.material = selfSprite.Collection.materials[0];
		current_piece_xpos	= x;
		current_piece_ypos	= y;
		initAction			= INIT_free;
		openAction			= free;
		// Activates the tile and all of its children before basePos is captured.
		selfObject.SetActiveRecursively(true);
		// dizzle shakes the tile around this point and puts it back here afterwards.
		basePos				= selfObject.transform.position;
	}
	/// <summary>
	/// Setting hp clamps it to 0..999. Reaching 0 through this setter always calls open(), so
	/// writing 0 here opens the tile as a side effect. CoDelayeDOpen writes _hp directly to avoid
	/// this.
	/// </summary>
	public int hp{
		get{
			return _hp;
		}
		set{
			// Any value of 0 or less lands on 0 and opens the tile, and large values stop at 999.
			// For example, hp = -3 clamps to 0 and calls open(), and hp = 1500 becomes 999.
			_hp = Mathf.Clamp(value, 0, 999);
			if(_hp == 0){
				open();
			}
		}
	}
	/// <summary>
	/// Adds optional decoration: a light ray with 1% chance when the dungeon defines one, and a
	/// random decoration sprite with 15% chance. Dungeons that define no variants get no sprite.
	/// Both are stored in TempObjectsDict so opening and reset can remove them.
	/// </summary>
	public void CreateExtraMisc(SPRITETYPE sprType = SPRITETYPE.miscObject){
		// The variant count is read before any roll, so the spec table needs an entry under
		// sprType's name even when the rolls fail.
		int objsAmount = (int)res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE][sprType.ToString()]["amount"];
		if(UnityEngine.Random.value <0.01f &&  res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE].ContainsKey("efr")){
			// Subtracting (0,-10,10) moves the ray 10 up and 10 nearer in z than the tile.
			GameObject efx_light = UnityEngine.Object.Instantiate(Resources.Load("effects/"+res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE]["efr"]["efx"]) ,selfObject.transform.position	- new Vector3(0,-10,10), Quaternion.identity ) as GameObject  ;
			
			TempObjectsDict.Add("efx_ray", new tempObject(efx_light,string.Empty,0));
		}
		if(objsAmount == 0 ){
			return;
		}
		// Chosen before the 15% roll from 0..objsAmount-1; with 3 variants the sprite is
		// "miscObject_0" to "miscObject_2".
		int selectedObj = UnityEngine.Random.Range(0,objsAmount);
		if(UnityEngine.Random.value < 0.15f ){
			// Spawned 0.05 in front of the tile sprite, then parented to the tile below so it
			// moves with it.
			GameObject newMobObj				= res.pools[ "sprite"].Spawn(selfSprite.transform.position - new Vector3(0,0,0.05f), Quaternion.identity) ;
			tk2dSprite sprite	= newMobObj.GetComponent<tk2dSprite>();
			sprite.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE],sprType.ToString()+"_"+selectedObj);
			sprite.color = new Color(1,1,1,1);
			if(UnityEngine.Random.value > 0.5f){
				sprite.FlipX = true;
			}
			newMobObj.transform.parent = selfObject.transform; 
			// coClicked deletes "blockMisk" on the breaking hit, and RevealBlock fades it in along
			// with the tile using the sprite stored here.
			TempObjectsDict.Add("blockMisk",new tempObject(newMobObj , "sprite", 1,sprite));
		}
	}
	/// <summary>
	/// A golden tile takes 3 to 6 hits, since Random.Range with ints excludes the upper bound. Each
	/// hit pays through GetGold on the tap event, so the open actions stay empty.
	/// </summary>
	public void GenerateGoldBlock(){
		// Set through the setter; a value from 3 to 6 never reaches 0, so the tile does not open
		// here.
		hp = UnityEngine.Random.Range(3, 7);
		selfSprite.SetSprite("hex_gold");
		GameObject efx_light = UnityEngine.Object.Instantiate(Resources.Load("effects/efx_blink_goldenBlock") ,new Vector3(0,0,0),Quaternion.identity) as GameObject  ;
		// The offset (0,-20,1) places the sparkle 20 above the tile and 1 nearer in z.
		efx_light.transform.position = selfObject.transform.position - new Vector3(0,-20,1);
		TempObjectsDict.Add("efx_blink_goldenBlock",new tempObject(efx_light , string.Empty,0));
		// block is not a MonoBehaviour, so the loop is hosted on the gameState singleton.
		gameState.Instance.StartCoroutine(coGoldenBlockBlink(efx_light.GetComponent<ParticleSystem>() , efx_light));
		blockType = BLOCKTYPE.goldenBlock	;
		// coClicked raises the event on every hit, so each tap on the golden tile calls GetGold.
		localEvent_openBlock += GetGold;
		// Both actions are set to free rather than INIT_free, so checkIfFree now reports false and
		// chooseType and chooseRandomType leave this tile alone.
		initAction = free;
		openAction = free;
	}
	/// <summary>
	/// Loops until the effect object is destroyed, firing the sparkle every 2 to 8 seconds. The
	/// second null check covers destruction during the wait.
	/// </summary>
	private IEnumerator coGoldenBlockBlink(ParticleSystem ps , GameObject o){
		// Unity's overloaded equality makes a destroyed object compare equal to null, so the loop
		// ends once the effect is deleted.
		while(o!= null){
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f,8f));
			if(o != null)
				ps.Play(true);

		}
	}
	/// <summary>
	/// Pays 5 gold per hit. On the breaking hit (hp 0) it stops the blink effect and unsubscribes,
	/// so nothing is paid after the tile opens. Otherwise the tile shakes 2 to 5 times.
	/// </summary>
	private void GetGold(){
		// The click effect spawns 20 above the tile and 10 nearer in z.
		res.pools[ "efx_goldenClick"]	.Spawn(selfObject.transform.position - new Vector3(0,-20,10), Quaternion.identity) ;

		GameObject floatingMenuObj		= UnityEngine.Object.Instantiate(res.gamePrefabs["buff_show"] ,selfObject.transform.position - new Vector3(-15,0f,1), Quaternion.identity) as GameObject;
		// The floating display shows "5" with the cash icon; the last argument is 1.5 * 60 = 90.
		floatingMenuObj			.GetComponent<ShowBuffVal>().INI("icon_cash","5",1.5f * 60);
		int goldVal	= 5 ;
		// The gold is added by a coroutine on gameState with 0 as its second argument.
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(goldVal , 0));
		soundManager.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]] ,1,1,false);
		// coClicked lowers _hp before it raises the event, so the breaking hit sees 0 here. A tile
		// built with hp 4 pays on hits 1 to 3 with a shake, then pays once more and cleans up on
		// hit 4.
		if(_hp == 0){
			TempObjectsDict["efx_blink_goldenBlock"].deleteObject();
			localEvent_openBlock -= GetGold;
		}else{
			// Integer Range(2, 6) excludes 6, so the tile shakes 2 to 5 times, 0.1 to 0.25 s at
			// 0.05 s each.
			gameState.Instance.StartCoroutine(dizzle(UnityEngine.Random.Range(2 ,6 )));
		}
	}
	/// <summary>
	/// Shakes the tile, or its content object, within ±5 units every 0.05 s, then puts it back. The
	/// isDizzling flag drops overlapping calls, so shakes never stack or drift. The tile itself
	/// returns to basePos, the content to where it was when the shake began.
	/// </summary>
	public IEnumerator dizzle(int amount,bool isBlockObject = false){
		if(isDizzling){
			yield break;
		}
		isDizzling = true;
		Vector3 pos = basePos;
		if(!isBlockObject){
			while(amount >0){
				selfObject.transform.position = new Vector3(UnityEngine.Random.Range(pos.x -5,pos.x +5),UnityEngine.Random.Range(pos.y -5,pos.y +5),pos.z);
				amount --;
				yield return new WaitForSeconds( 0.05f);
			}
			selfObject.transform.position = basePos;
		}else{
			// Content that was already removed cannot shake, so the flag is left set and later
			// shakes of this tile are skipped until resetBlock clears it.
			if(blockObject == null){yield break;}
			// The content shakes around its own position when the shake starts, not around the
			// tile's basePos.
			pos = blockObject.transform.position;
			while(amount >0){
				blockObject.transform.position = new Vector3(UnityEngine.Random.Range(pos.x -5,pos.x +5),UnityEngine.Random.Range(pos.y -5,pos.y +5),pos.z);
				amount --;
				yield return new WaitForSeconds( 0.05f);
			}
			blockObject.transform.position = pos;
		}
		isDizzling = false;

	}


	/// <summary>
	/// The first call records the sprite type and flip so the no-argument overload can redraw the
	/// same kind of tile later. When the dungeon has no variants for sprType, the variant comes
	/// from exceptionType.
	/// </summary>
	public void generateSprite(SPRITETYPE sprType,bool flip = false,SPRITETYPE exceptionType = SPRITETYPE.none ,bool extraFlip = false) {
		// tempSpriteType still equal to none is how the first call is detected, so later calls
		// with another type do not change what the no-argument overload redraws.
		if(tempSpriteType == SPRITETYPE.none){
			tempSpriteType = sprType;
			tempFlip = flip;
		}
		selfSprite.scale = new Vector3(1,1,1);
		int spriteAmount = (int)res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE][sprType.ToString()]["amount"];
		// Rolled before the count is checked. With 0 variants, Range(0, 0) returns 0 and the
		// fallback branch rolls again from exceptionType's count.
		int selectedSprType = UnityEngine.Random.Range(0, spriteAmount);
		if(spriteAmount == 0){
			spriteAmount	= (int)res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE][exceptionType.ToString()]["amount"];
			selectedSprType	= UnityEngine.Random.Range(0, spriteAmount);
			// The fallback draws from exceptionType. Every call in this class passes opened as
			// both types, so an opened tile always gets an opened variant.
			selfSprite.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE],exceptionType.ToString() + "_"+ selectedSprType);

		}else{
			selfSprite.SetSprite( res.spriteAtlas[globalVals.dInfo.dungeonTYPE],sprType.ToString() + "_"+ selectedSprType);
		}
		// Opened and floor-hole sprites get a full white tint, replacing the near-black tint that
		// INIT_free gave the closed tile.
		if(sprType == SPRITETYPE.opened || sprType == SPRITETYPE.floorHole){selfSprite.color = new Color(1,1,1,1);}
		// extraFlip mirrors the sprite on about half of the calls and flip always does. Neither
		// branch sets FlipX back to false.
		if(extraFlip){
			if(UnityEngine.Random.value > 0.5f){
				selfSprite.FlipX = true;
			}
		}
		if(flip){
			selfSprite.FlipX = true;
		}
	 
	}
	/// <summary>
	/// Redraws with the recorded type. A normal tile has a 25% chance of a special variant on each
	/// redraw. A special one reverts to normal first, and also when the dungeon has no special
	/// variants.
	/// </summary>
	public void generateSprite() {
		selfSprite.scale = new Vector3(1,1,1);
	 
	 
		// A spec sprite never repeats directly: it goes back to normal first and then rolls again
		// for a new spec variant.
		if(tempSpriteType == SPRITETYPE.spec )
			tempSpriteType = SPRITETYPE.normal;
		
		if(tempSpriteType == SPRITETYPE.normal && UnityEngine.Random.value < 0.25f){
			tempSpriteType = SPRITETYPE.spec;
		}
		int spriteAmount = (int)res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE][tempSpriteType.ToString()]["amount"];
		if(spriteAmount == 0 && tempSpriteType == SPRITETYPE.spec)	
			tempSpriteType = SPRITETYPE.normal;
		
		// The count still belongs to spec when the type fell back to normal just above. That count
		// is 0, so Range(0, 0) gives 0 and the redraw is "normal_0".
		int selectedSprType = UnityEngine.Random.Range(0, spriteAmount);
		selfSprite.scale = new Vector3(1,1,1);
		selfSprite.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], tempSpriteType.ToString() + "_"+ selectedSprType);
		// Only opened sprites are forced to white here; every other type keeps its current tint.
		if(tempSpriteType == SPRITETYPE.opened){selfSprite.color = new Color(1,1,1,1);}
		if(tempFlip){
			selfSprite.FlipX = true;
		}
	}
	/// <summary>
	/// Returns a pooled tile to its blank state for reuse. The event is replaced with an empty
	/// delegate so it can always be invoked without a null check. Owned objects are disposed before
	/// both collections are cleared.
	/// </summary>
	public void resetBlock(){
		tileDieEffectID = "box_death";
		localEvent_openBlock = delegate {
			return;
		};
		// Disposal runs through each entry's deleteObject, which picks destroy or pool return per
		// object. Both collections are cleared only after every object has been handled.
		foreach (tempObject t in TempObjectsDict.Values){
			t.deleteObject();
		}
		foreach(tempObject t in TempObjects){				
			t.deleteObject();
		}
		TempObjects.Clear();
		TempObjectsDict		.Clear();
		isDizzling			= false;
		// Clearing isAmbushed stops a reused tile from running an open action on its first tap or
		// waking neighbouring monsters.
		isAmbushed			= false;
		initAction			= INIT_free;
		openAction			= free;
		blockType			= BLOCKTYPE.empty;
		// hp is written last through the setter at 1, a value that does not trigger open().
		hp					= 1;
		undiscovered		= false;
		selfSprite	.color	= new Color(1,1,1,1f);
		opened				= false;
		Vector3 pos	= selfObject.transform.position;
		// Only z is restored; x and y stay where the tile is, which may be a shake offset if a
		// dizzle was interrupted.
		selfObject.transform.position	= new Vector3(pos.x,pos.y,depthZ_block);
		((UnityEngine.Object) selfSprite.gameObject).name ="Sprite";
		crossed				= 0;
		// The content object is only forgotten here. It is disposed only when its TempObjectsDict
		// entry was among those deleted above.
		blockObject			= null;
		openedWithoutTap	= false;

	}
	private bool checkLayer(){
		if(gameLayer == gameState.Instance.gameLayer){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Opened tiles (hp 0) are not dimmed.
	/// </summary>
	public void lightUp(){
		if(hp == 0  ){
			return;
		}
		
		// Dims the tile to 40% grey over 0.08 s through the tween helper's coroutine.
		tween.use.StartCoroutine(tween.use.colorChange(selfSprite, new Color(0.4f,0.4f,0.4f,1),0.08f ));
	}
	public bool clicked;
	private bool isAmbushed;
	bool openedWithoutTap;
	/// <summary>
	/// Taps are ignored while a previous tap is still resolving, on another layer, on an
	/// undiscovered tile, or on a tile with cross marks. A marked tile that holds an ambush still
	/// makes nearby monsters react.
	/// </summary>
	public void click(){
		if(clicked){
			return;
		}
		if(!checkLayer()){
			return;
		}
		if(undiscovered){
			return;
		}
		if(crossed != 0 ){
			if( isAmbushed){
				// A marked ambush tile does not open, but monsters around it still react with
				// DizzleSplash.
				CheckNearestMobsArcher();
			} 
			// Every other tap on a marked tile is dropped without feedback.
			return;}
		
		clicked = true;
		// A closed tile is hit through coClicked. An ambush tile also runs its open action at
		// once, so the monster acts on the first tap. An opened tile runs its open action directly
		// and is free for the next tap straight away.
		if(!opened){
			// The hit runs after a short delay, so the clicked flag set above is what stops a fast
			// second tap from starting a second hit.
			gameState.Instance.StartCoroutine(coClicked());
			if(isAmbushed){
				openAction() ;
			}
		}else{
			openAction();
			clicked = false;
		}
		
	}

	private void CheckNearestMobsArcher(){
		// The neighbour search is made on floor 0's list with this tile's own coordinates; only
		// monster-type neighbours are returned.
		List<monsterPrefab> nBlocks = ReturnNearestBlocksForMonster(0,current_piece_xpos,current_piece_ypos)	;
		if(nBlocks.Count != 0){
			for(int i=0; i<nBlocks.Count; i++){
				// Each neighbouring monster shakes; the loop is skipped on an empty list.
				nBlocks[i].DizzleSplash();
			}
		}
	}

	public bool checkMonsterKilled(){
		// Reads only the global flag; the tile's own state plays no part.
		if(gameVals.Instance.isMonsterKilled){
			return true;
		}else{
			return false; 
		}
	}
	/// <summary>
	/// Resolves one hit on a closed tile. The 0.08 s wait lets the tap feedback play before hp
	/// drops. Decrementing hp through the property calls open() at zero, so the contents are set up
	/// before the effects below run.
	/// </summary>
	private IEnumerator coClicked(){
		// Recorded before the wait, so other code can already see which tile was tapped during the
		// 0.08 s delay.
		gameVals.instance.lastOpenedBlock = this;
		yield return new WaitForSeconds(0.08f);
		// The setter clamps at 0. For a normal tile 1 becomes 0 and open() runs here, before the
		// lines below.
		hp--;
		// The z is fixed at 55. Effects subtract from it: the bats spawn at z 0 and the break
		// effect at z 53.
		Vector3 tempPos			= new Vector3(selfObject.transform.position.x , selfObject.transform.position.y, 55);
		gameVals.Instance.lastBlockPos		= tempPos;
		// Both counters rise on every hit, including the hits that do not break the tile.
		gameVals.Instance.movesMade++	;
		gameVals.Instance.stepsMade++	;
		// Only the hit that breaks the tile blocks further taps, scores, notifies monsters and
		// clears the decorations. Earlier hits on a tough or golden tile only count the move.
		if(_hp == 0){
			globalVals.notAllowedToTap = true;
			// Broadcast only when the event table already has this name.
			if(Messenger.eventTable.ContainsKey("event_BlockOpen")){
				Messenger.Broadcast("event_BlockOpen");
			}
			// A roll above 0.9 plays the bats effect on about 10% of broken tiles.
			if(UnityEngine.Random.Range(0f,1f) > 0.9f){
				soundManager.playSound(res.music[ "bats"],0.5f,1.3f,false);
				res.pools[ "efx_blockBats"]	.Spawn(tempPos		- new Vector3(0,0,55), Quaternion.identity) ;
			}
			// Every broken tile adds 10 to the score.
			Messenger.Broadcast("AddGameScore",10);
			// Every monster on the current floor is told, not only those next to the tile.
			foreach(monsterPrefab mb in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor] ){
				mb.creatureEventsBlockOpened();
			}
				if(TempObjectsDict.ContainsKey("blockMisk")){
					TempObjectsDict["blockMisk"].deleteObject();
					TempObjectsDict.Remove("blockMisk");
				}
				if(TempObjectsDict.ContainsKey("detectorTreasures")){
					// Detector markers are hidden and rescaled rather than deleted; their entries
					// stay in the dictionary until resetBlock disposes them.
					TempObjectsDict["detectorTreasures"].o.SetActive(false);
					TempObjectsDict["detectorTreasures"].o.transform.localScale = new Vector3(1,1,1);
				}
				if(TempObjectsDict.ContainsKey("skullTrap")){
					TempObjectsDict["skullTrap"].o.SetActive(false);
					TempObjectsDict["skullTrap"].o.transform.localScale = new Vector3(1,1,1);
				}
				// Integer Range(1, 3) gives 1 or 2, so "Blok1" or "Blok2" plays.
				int ran	= UnityEngine.Random.Range(1, 3);
				soundManager.playSound(res.music[ "Blok"+ran],1,1,false);
				res.pools[tileDieEffectID]	.Spawn(tempPos	- new Vector3(0,0,2), Quaternion.identity) ;
		}
		// Runs on every hit, not only the last one. This is how a golden tile pays out per tap,
		// and how power-ups fire on the opening tap.
		localEvent_openBlock();
		// The controller is told on every hit, just like the local event above.
		gameController.Instance.event_openBlock();
		
		
		// Tapping is re-enabled only after all the opening work has finished. Until then the
		// `clicked` flag keeps this tile from starting a second coroutine.
		globalVals.notAllowedToTap	= false;
		clicked 					= false;
	}

	public void openWithoutTap(){
		// Each branch of this chain makes the same call, so neither the 15% roll nor the tile's
		// corner position changes the result: the tile gets a random opened variant, mirrored on
		// about half of the calls.
		if(UnityEngine.Random.value < 0.15f && initAction == INIT_free){
			if(current_piece_xpos == 0 && current_piece_ypos == dungeonGenerator.Instance.num_y_blocks - 1)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else if(current_piece_xpos	== dungeonGenerator.Instance.num_x_blocks-1  && current_piece_ypos == dungeonGenerator.Instance.num_y_blocks-1)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else if(current_piece_xpos	== 0 &&  current_piece_ypos == 0)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else if(current_piece_xpos	== dungeonGenerator.Instance.num_x_blocks-1  && current_piece_ypos == 0)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
		}else{
			generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
		}
		// initAction is not run here; RevealTrap runs it before calling this. The opened state
		// follows a second later in CoDelayeDOpen.
		gameState.Instance.StartCoroutine(CoDelayeDOpen());
	}
	/// <summary>
	/// Marks the tile opened one second after a tapless reveal. It sets _hp directly, because going
	/// through the hp setter would call open() and run initAction a second time.
	/// </summary>
	private System.Collections.IEnumerator CoDelayeDOpen(){
		// During this second the tile is still closed, so a tap on it starts a normal hit.
		yield return new WaitForSeconds(1f);
		undiscovered = false;
		opened = true;
		_hp = 0;

	}
	 
	/// <summary>
	/// A tile that still carries cross marks cannot open. initAction runs before the sprite change
	/// so the contents are spawned on the newly opened tile. Opening also reveals the neighbours in
	/// the shadow mask.
	/// </summary>
	public void open(){
		if(crossed!= 0 ){
			return;
		}
		opened = true;
		// The content is spawned before the sprite changes, so a content handler that looks at the
		// tile sees it already marked opened.
		initAction();
		#region tileFX
		// Delegate equality compares target and method, so this test holds only while the tile has
		// no content; every branch below makes the same call.
		if(UnityEngine.Random.value < 0.15f && initAction == INIT_free){
			if(current_piece_xpos == 0 && current_piece_ypos == dungeonGenerator.Instance.num_y_blocks - 1)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else if(current_piece_xpos	== dungeonGenerator.Instance.num_x_blocks-1  && current_piece_ypos == dungeonGenerator.Instance.num_y_blocks-1)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else if(current_piece_xpos	== 0 &&  current_piece_ypos == 0)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else if(current_piece_xpos	== dungeonGenerator.Instance.num_x_blocks-1  && current_piece_ypos == 0)
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
			else
				generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
		}else{
			generateSprite(SPRITETYPE.opened,false,SPRITETYPE.opened,true);
		}
		#endregion
		// Moves the opened tile to z 98, just in front of the free-tile layer at 99.
		selfObject.transform.position = new Vector3(selfObject.transform.position.x,selfObject.transform.position.y,98);
		// Clears this tile's undiscovered flag and lights up its closed neighbours, except on hole
		// tiles.
		openUndiscovered();
		// A hole swaps the opened sprite for a floor-hole variant and keeps the white tint
		// generateSprite set.
		if(blockType == BLOCKTYPE.hole){ 
			int spriteAmount	= (int)res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE]["floorHole"]["amount"];
			int selectedSprType	= UnityEngine.Random.Range(0, spriteAmount);
			selfSprite.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorHole_"+ selectedSprType);
		}
	}
	public void chooseBlock(){
		// Weights follow the order of the switch cases below. Index 7 (weight 75) leaves the tile
		// empty, and index 5 does nothing unless a pet is available. The aid weight comes from
		// game values, so the other odds shift with it.
		List<float> chances = new List<float>();
		chances.Add(1f); 
		chances.Add(0.001f);
		chances.Add(5f);
		chances.Add(20f);
		chances.Add(gameVals.Instance.aidsFrequentcy);
		chances.Add(2f);
		chances.Add(3f);
		chances.Add(75f);
		// With an aid weight of 4 the total is 110.001, so copper coins come up about 20 / 110.001
		// = 18% of the time and an empty tile about 68%.
		int val = Choose(chances);
		switch (val){
			case 0: 
				// chooseType does nothing when the tile already has content, so a lever or a
				// golden tile keeps what it has.
				chooseType(INIT_coinGold, openCoinGold);
				break;
			case 1:
				chooseType(INIT_crystal, openCrystal_Dirty);
				break;
			case 2:
				chooseType(INIT_coinSilver, openCoinSilver);
				break;
			case 3:
				chooseType(INIT_coinCopper, openCoinCopper);
				break;
			case 4	:
				chooseType(INIT_aid, openAid);
				break;
			case 5:
				if(Pet.Instance.isPetAvailable)
					chooseType(INIT_carrot, openCarrot);
				break;
			case 6	:
				chooseType(INIT_manaBottle, openManaBottle);
				break;
			case 7	:
				
				break;
		}
		// Power-ups are rolled even when no content was chosen, so they can appear on empty tiles.
		powerUps();
	}
	public void powerUps(){
		// About 4% of tiles, never golden ones, get a power-up. About 65% of those get mana, the
		// rest get shield, because the second roll is almost always above zero.
		if(UnityEngine.Random.value < 0.04f &&  blockType != BLOCKTYPE.goldenBlock  ){
			if(UnityEngine.Random.value > 0.35f){
				// coClicked raises this event on every hit, so on a tile with more than 1 hp the
				// power-up pays on the first hit, not on the breaking one.
				localEvent_openBlock+= powerUp_mana;
				// The marker sits 20 above the tile and 1 nearer in z; powerUp_mana deletes it by
				// its key.
				GameObject powerUp	= UnityEngine.Object.Instantiate(res.gamePrefabs["powerUp_blue"] ,selfObject.transform.position - new Vector3(0,-20,1), Quaternion.identity) as GameObject;
				TempObjectsDict			.Add("powerUp_blue",new tempObject(powerUp,"none",0));
			}else
			if(UnityEngine.Random.value > 0.0f){
				localEvent_openBlock+= powerUp_shield;
				GameObject powerUp	= UnityEngine.Object.Instantiate(res.gamePrefabs["powerUp_white"] ,selfObject.transform.position - new Vector3(0,-20,1), Quaternion.identity) as GameObject;
				TempObjectsDict			.Add("powerUp_white",new tempObject(powerUp , "none",0));
			}
		}
	} 
	
	private void powerUp_mana(){
		// Mana is 1 plus the hero's extra mana bonus; a bonus of 2 gives 3.
		int val					= 1 + HeroClass.Instance. tempHeroValues.extraManaBonus;
		Vector3 newPos			= new Vector3(selfObject.transform.position.x , selfObject.transform.position.y, -10);
		BuffListener.Instance	.exploreBlock_addMana(newPos	 	, val);
		// Removing itself means the mana is paid once, even when the tile takes more hits.
		localEvent_openBlock	-= powerUp_mana;
		TempObjectsDict["powerUp_blue"].deleteObject();
	}
	private void powerUp_attack(){
		// Attack gain is a quarter of current attack, rounded up: 10 attack gives ceil(2.5) = 3.
		int val					= Mathf.CeilToInt(HeroClass.Instance._AT.current_val * 0.25f);
		
		GameObject floatingMenuObj		= UnityEngine.Object.Instantiate(res.gamePrefabs["buff_show"] ,selfObject.transform.position	- new Vector3(0,0f,	1), Quaternion.identity) as GameObject;
		floatingMenuObj			.GetComponent<ShowBuffVal>().INI("icon_sword","+25%",25f);

		// The buff carries the computed value and the afterPlayerHit action type.
		HeroClass.Instance._AT		.AddBuff(new baseVitalBuff(1,val, ACTIONTYPE.afterPlayerHit, "powerUpBlock_attack")	);
		localEvent_openBlock		-= powerUp_attack;
		TempObjectsDict["powerUp_yellow"].deleteObject();
		res.pools[ "efx_swordBright"]	.Spawn(creatureGUI.POS_HEROATICON 	, Quaternion.identity) ;
		soundManager.playSound(res.music[ "attack_boost"],1,1,false);
	}

	/// <summary>
	/// Armor is ceil(level / 10) + 1 + the hero's armor bonus. For example, level 15 with no bonus
	/// gives 2 + 1 = 3. It is applied 0.3 s later so it lands after the flow effect.
	/// </summary>
	public void powerUp_shield(){
		int val							= 1 + HeroClass.Instance. tempHeroValues.extraArmorBonus;
		int finalVal					= Mathf.CeilToInt(gameController.Instance.currentDungeonLevel/10f) + val; 
		GameObject floatingMenuObj		= UnityEngine.Object.Instantiate(res.gamePrefabs["buff_show"] ,selfObject.transform.position	- new Vector3(0,0f,  10), Quaternion.identity) as GameObject;
		floatingMenuObj			.GetComponent<ShowBuffVal>().INI("iconGUI_shield","+ "+finalVal,25f);
		// The flow starts at lastBlockPos, the last tapped tile recorded by coClicked, and travels
		// to the hero's armor icon.
		GameObject efxShield			= res.pools["efx_greyFlow"].Spawn(gameVals.Instance.lastBlockPos, Quaternion.identity);
		efxShield				.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_HEROARMOR,"efx_shieldAddedEffect");
		gameController.Instance	.StartCoroutine(updateArmorVals(finalVal)); 
		// Removed so the shield is granted once per tile.
		localEvent_openBlock	-= powerUp_shield;
		TempObjectsDict["powerUp_white"].deleteObject();
		soundManager.playSound(res.music[ "armor_boost"],1,1,false);
	}
	public void Add_Armor(int val){
	}
	private IEnumerator updateArmorVals(int val){
		// Waits 0.3 s, then passes the value to the hero's UpdateSH.
		yield return new WaitForSeconds(0.3f);
		HeroClass.Instance		.UpdateSH(val);
	}
	
	/// <summary>
	/// Weighted random pick: returns the index whose slice contains a uniform point in [0, total).
	/// Example: with weights [1, 0.001, 5, 20, 4, 2, 3, 75] the total is 110.001. A point of 30
	/// passes 1, 0.001, 5 and 20, which leaves 3.999. That is below 4, so index 4 is picked. If
	/// float rounding lets the point pass every slice, the last index is returned.
	/// </summary>
	int Choose(List<float> probs) {
		float total = 0;
		
		foreach (float elem in probs) {
			total += elem;
		}
		
		// Random.value can return exactly 1, which puts the point at the total; that is one way
		// the last-index fallback is reached.
		float randomPoint = UnityEngine.Random.value * total;
		
		for (int i = 0; i < probs.Count; i++) {
			// A zero weight can never be chosen, since the remaining point is never below 0.
			if (randomPoint < probs[i]) {
				return i;
			} else{
				randomPoint -= probs[i];
			}
		}
		// An empty list gives a total of 0 and skips the loop, so the result is -1.
		return probs.Count - 1;

	}
	/// <summary>
	/// Both setters leave an already assigned tile alone. Only a tile whose initAction is still
	/// INIT_free can receive content, so the first assignment wins.
	/// </summary>
	public void chooseRandomType(Action _initAction, Action _openAction, float chance){
		if(initAction!= INIT_free){
			return;
		}
		// The roll includes both ends: chance 1 always assigns, chance 0.3 assigns on about 30% of
		// calls, and chance 0 only on an exact 0 roll.
		if(UnityEngine.Random.Range(0f,1f) <= chance){
			initAction			= _initAction;
			openAction				= _openAction;
		}
	}
	public void chooseType(Action _initAction, Action _openAction){
		if(initAction!= INIT_free){
			return;
		}
		initAction			= _initAction;
		openAction				= _openAction;
	}
	public void init_toughBlock(){
		// A tough tile uses the metal break effect and sprite and takes three hits. Its content
		// actions are unchanged, so it still opens like any other tile.
		tileDieEffectID = "tileDieMetallPool";
		selfSprite.spriteId =selfSprite.GetSpriteIdByName("hex_closed_1_3_strong");
		// Set through the setter, so the tile does not open here.
		hp					= 3;
	} 
	/// <summary>
	/// Free tiles sit at z 99 with a near-black random tint (0 to 0.1 per channel), so closed tiles
	/// vary slightly in shade.
	/// </summary>
	public void INIT_free(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK );
		// Each closed tile gets a slightly different dark shade; open() later replaces it with
		// white through generateSprite.
		float randColor		= UnityEngine.Random.Range(0f,0.1f);
		selfSprite			.color	= new Color(randColor,randColor,randColor	,1f);

	}
	/// <summary>
	/// No-op that handlers assign to openAction after taking their content, so later taps do
	/// nothing. Unlike INIT_free it does not count as free for checkIfFree.
	/// </summary>
	public void free(){
	}
	public void INIT_hole(){
		 

		// When INIT_hole runs from open(), the opened sprite drawn right after replaces this one,
		// and the hole branch of open() draws a new floor-hole variant only if blockType is hole.
		int spriteAmount	= (int)res.dungeonSpecs[ globalVals.dInfo.dungeonTYPE]["floorHole"]["amount"];
		int selectedSprType	= UnityEngine.Random.Range(0, spriteAmount);
		selfSprite.SetSprite(res.spriteAtlas[globalVals.dInfo.dungeonTYPE], "floorHole_"+ selectedSprType);
	}
	public void INIT_pot(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK );
		// Content is positioned from the grid: x = 78.2 + column * 121.5, y = 210 + row * 123. For
		// example, tile (2, 3) gives (321.2, 579). The other INIT methods add small y offsets to
		// this.
		blockObject	= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite), Quaternion.identity) ;
		// A pot component is added to the pooled sprite object here, and openPot later finds it
		// again by type.
		blockObject			.AddComponent<pot>().INI(this);
		((UnityEngine.Object) blockObject).name ="hex_pot";
	}
	public void openPot(){
		// Reset before the pot handles the tap, so a second tap does nothing.
		openAction = free;
		blockObject			.GetComponent<pot>().openPot(this);
	}
	 
	public void CreateMiasma(int x,int y){
		// Reads the generator and current floor from the controller, not from this tile.
		dungeonGenerator dG	= gameController.Instance.dGenerator;
		// Same bounds and column-wrap checks as AddBlocks. A tile already holding miasma gets
		// none.
		if(dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 ){
		   	return;
		}
		if( x == dG.num_x_blocks ){	return;	}
		if( x == -1 ){	return; }
		block _block	= dG.dungeonBlocksDict[gameController.Instance.currentFLoor][		y*dG.num_x_blocks + x]	;
	 
		if(_block.opened){	return;	}
		if(TempObjectsDict.ContainsKey("miasma")){return;}
		// The miasma object is placed at the target tile's grid position, 2 in front of that
		// tile's content depth.
		GameObject _blockObject		= UnityEngine.Object.Instantiate(res.gamePrefabs["miasmas"] ,
		                                      		new Vector3(	78.2f  + (_block.current_piece_xpos * 121.5f),
		                                                   		210f	 + (_block.current_piece_ypos * 123), 
		                                                        _block.depthZ_sprite- 2f), 
		                                      		Quaternion.identity) as GameObject	;
	 
		// The controller receives the target tile, not the tile that called this method.
		_blockObject.GetComponent<miasmaController>().INI(_block);

	}
	/// <summary>
	/// Uses the same bounds checks as CreateMiasma. For a closed target tile it sends a grey flow
	/// from that tile to the monster's shield icon and starts the monster's shield boost.
	/// </summary>
	public void CreateShield(int x,int y,MonsterClass m){
		dungeonGenerator dG	= gameController.Instance.dGenerator;
		if(dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 ){
			return;
		}
		if( x == dG.num_x_blocks ){
			return;	}
		if( x == -1 ){	return; }
		block _block	= dG.dungeonBlocksDict[gameController.Instance.currentFLoor][		y*dG.num_x_blocks + x]	;
		if(_block.opened){
			return;	}
		// The flow starts 15 nearer than the target tile and ends 15 nearer than the shield
		// sprite.
		GameObject efxShield = res.pools["efx_greyFlow"].Spawn(_block.selfObject.transform.position - new Vector3(0,0,15), Quaternion.identity);
		efxShield			.GetComponent<movingEffectHandler>()	.INI(m._gui.shield_sprite.transform.position - new Vector3(0,0,15),"efx_shieldAddedEffect");
		gameState.Instance	.StartCoroutine(m.coUpdateShieldBoost());
	}
	public void INIT_bag(){
		// A treasure-detector marker on this tile is disposed first, since the bag takes its
		// place.
		if(TempObjectsDict.ContainsKey("detectorTreasures")){TempObjectsDict["detectorTreasures"].deleteObject();TempObjectsDict.Remove("detectorTreasures");}
		Transform tr					= selfObject.transform;
		tr.position						= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The bag sits 10 above the grid position.
		blockObject						= UnityEngine.Object.Instantiate(res.gamePrefabs["hex_bag"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) as GameObject;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_bag_closed");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		// Pool "none" means deleteObject destroys the bag instead of returning it to a pool.
		TempObjectsDict.Add("hex_bag" , new tempObject(blockObject, "none", 0));
		((UnityEngine.Object) blockObject).name = ("hex_bag");
	}
	public void openBag(){
		soundManager.playSound(res.music[ "cloth"],0.2f,	1,	false);
		tk2dSprite tmpsprite = blockObject.GetComponent<tk2dSprite>();
		tmpsprite.spriteId =tmpsprite.GetSpriteIdByName("hex_bag_open"); 
				// Set to free before the loot coroutine starts, so one bag gives loot only once.
				openAction = free;
		
		UnityEngine.Object.Instantiate(res.gamePrefabs["efx_bag"], new Vector3(blockObject.transform.position.x,blockObject.transform.position.y,-10),Quaternion.identity);
		// Loot is rolled and animated by CoGiveLoot on gameState.
		gameState.Instance.StartCoroutine(CoGiveLoot());
	}
	
	public void INIT_LevelDoor(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The door spawns 11 behind the content depth.
		blockObject			= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite+11), Quaternion.identity) ;
		tk2dSprite spr = blockObject.GetComponent<tk2dSprite>();
		spr.SetSprite(	res.spriteAtlas["gameCollection"], "hex_down");
		spr.color = new Color(0,0,0,1);
		((UnityEngine.Object) blockObject).name = "levelDoor"; 
		// Stored with pool "sprite" and number 1, so deleteObject returns it to that pool.
		TempObjectsDict			.Add("levelDoor" , new tempObject(blockObject,"sprite",1) );
		gameState.Instance.StartCoroutine(coCloseDoor(spr));
	}
	/// <summary>
	/// The door shows the down sprite for a second, then fades out and comes back as a closed door.
	/// </summary>
	private IEnumerator coCloseDoor(tk2dSprite spr){
		yield return new WaitForSeconds(1);
	
	 
		Tween.ChangeColor<tk2dBaseSprite>(spr.gameObject,spr.color,new Color(1,1,1,1),0.2f);
		yield return new WaitForSeconds(0.2f);
		spr.SetSprite("hex_closedDoor");
		Tween.ChangeColor<tk2dBaseSprite>(spr.gameObject,spr.color,new Color(0,0,0,1),0.1f, null, EasingType.Sine, Easing.EaseIn);
	}
	/// <summary>
	/// The reverse of the close sequence: fades to white over 0.2 s, swaps back to "hex_down", then
	/// fades to (0,0,0,1) with a sine ease-in.
	/// </summary>
	public IEnumerator coOpenDoor(){
		tk2dSprite spr = blockObject.GetComponent<tk2dSprite>();
		Tween.ChangeColor<tk2dBaseSprite>(spr.gameObject,spr.color,new Color(1,1,1,1),0.2f);
		yield return new WaitForSeconds(0.2f);
		spr.SetSprite("hex_down");
		Tween.ChangeColor<tk2dBaseSprite>(spr.gameObject,spr.color,new Color(0,0,0,1),0.2f, null, EasingType.Sine, Easing.EaseIn);
	}
	/// <summary>
	/// Without the master key the door only shakes and plays a hit sound. With it, the next level
	/// starts.
	/// </summary>
	public void OpenLevelDoor(){
		if(gameController.Instance.hasMasterKey == false){

			soundManager.playSound(res.music[hitSounds[UnityEngine.Random.Range(0,hitSounds.Length)]],	0.4f,	1.0f,	false);
			// Shakes the door object, not the tile: 6 steps of 0.05 s, about 0.3 s.
			gameState.Instance.StartCoroutine(dizzle(6,true));
			return;
		}
		soundManager.playSound(res.music[ "footsteps 2 stone"],	0.4f,	1.3f,	false);
		// With the master key the controller moves on to the next dungeon level.
		gameController.Instance.nextDungeonLevel();
	}
	/// <summary>
	/// Draws one loot entry at or below the dungeon's loot level, weighted by each entry's _chance,
	/// adds one to its amount and animates its icon up into the notice.
	/// </summary>
	void CoGiveSpoil(){


		GameObject leibMenu = UnityEngine.Object.Instantiate(Resources.Load("menus/menu_simpleItemNotify") , 
		                        		  new Vector3(320,480,0), 
		                        		  Quaternion.identity) as GameObject;
		

		GameObject objToRot = UnityEngine.Object.Instantiate(res.gamePrefabs["objIcon"] , 
		                              blockObject.transform.position	, 
		                              Quaternion.identity) as GameObject;
		List<float> chances	= new List<float>();
		// Only entries whose level does not exceed the dungeon's loot level take part.
		List<ItemLoot> loot = globalVals.playerLoots.FindAll(delegate (ItemLoot _item) {	return _item.level <= globalVals.dInfo.loot_level;	});
		Debug.Log(loot.Count);
		
		foreach(ItemLoot item in loot){
			chances.Add(item._chance);
		}
		
		int selectedIndex	= Tween.Choose(chances);
		// The chosen entry's stored amount rises by one.
		loot[selectedIndex]	.amount ++;

		objToRot.transform	.Find("icon").GetComponent<tk2dSprite>().SetSprite( loot[selectedIndex].lootSpriteID);
		gameState.Instance	.StartCoroutine(coShowObject(objToRot, leibMenu, 
		                                               	 loot[selectedIndex].lootName,
														 string.Empty,
		                                               	 null) 
		                	);
	}	
	/// <summary>
	/// First phase: the icon scales in over 0.25 s and rises 135 units over 0.7 s from 30 nearer in
	/// z. After 0.75 s the tween record for the transform is dropped, the notice opens, and the
	/// icon spins 720 degrees while it scales up and moves to (320, 480, -12).
	/// </summary>
	private IEnumerator coShowObject(GameObject o , GameObject menu, string leib,	string leibName,Action act){
		Tween.Scale<GameObject>	(o 		, 0f, 	0.8f								, 0.25f		);
		Tween.MoveLerp			(o.transform	, o.transform.position - new Vector3(0,0,30), o.transform.position + new Vector3(0,135,0), 0.7f, null, EasingType.Sine, Easing.EaseOut, true);
		yield return new WaitForSeconds(0.75f);
		Tween.transfromVals		.Remove(o.transform);
		menu.GetComponent<SimpleItemNotify>().INI(0.8f , leib,leibName, o, act);
		gameState	.Instance	.StartCoroutine(Tween._Rotate(	o.transform, 1,new Vector2(0,720), EasingType.Sine, Easing.EaseOut	));
		Tween.Scale<GameObject>	(o 		, 0.5f, 1.1f		, 1f);
		Tween.MoveLerp			(o.transform, o.transform.position, new Vector3(320,480,-12)	, 1f, null, EasingType.Sine, Easing.EaseOut, true);
		yield return 0;
	}
	/// <summary>
	/// The first spoil shows a tutorial and waits for it to close. After that, a save rune has
	/// weight 33 against 100 for an ingredient while the player holds fewer than 5 runes: 33 / 133,
	/// about 25%. With 5 or more runes the weight is 7: 7 / 107, about 6.5%.
	/// </summary>
	private IEnumerator CoGiveLoot(){
		if(!globalVals.checkNotify("notify_firstSpoil")){
			globalVals.notifyInfo_bools["notify_firstSpoil"] = true;
			GameObject firstLoot = UnityEngine.Object.Instantiate(Resources.Load("menus/notify_firstSpoil") , 
		                        		  new Vector3(320,480,-10), 
		                        		  Quaternion.identity) as GameObject;
			// Unity treats a destroyed object as false, so this polls every 0.2 s until the
			// tutorial is closed.
			while(firstLoot){yield return new WaitForSeconds(0.2f);}
		}
		List<float> chances	= new List<float>();
		// Weight 33 while the player holds fewer than 5 save runes, 7 otherwise.
		if(globalVals.saveRunesAmount < 5){chances.Add(33);}else{	chances.Add(7);	}
		chances.Add(100);
		int LootType 				= Choose(chances);
		GameObject lootObj	= null;
		switch (LootType) {
		case 0:
			lootObj				= UnityEngine.Object.Instantiate(res.gamePrefabs["icon_spoil"], blockObject.transform.position , Quaternion.identity) as GameObject;
			// Gives one save rune through the spoil icon.
			lootObj.GetComponent<icon_spoil>().iniSaveRune(1);
			break;
		case 1:
			List<Hashtable> ingredients	= new List<Hashtable>();
			// Only ingredients whose biom value is at or below the loot level can drop.
			foreach(Hashtable h in res.craftLoot.Values){
				int level = System.Convert.ToInt32(h["biom"]);
				if(level <= globalVals.dInfo.loot_level){
					ingredients.Add(h);
				}
			}
			chances				= new List<float>();
			for(int i = 0 ; i <  ingredients.Count ; i ++){
				// Each ingredient's weight is its chance field, converted to float.
				chances.Add(System.Convert.ToSingle(ingredients[i]["chance"]));
			}
			int typeID	= Choose(chances);
			lootObj					= UnityEngine.Object.Instantiate(res.gamePrefabs["icon_spoil"], blockObject.transform.position , Quaternion.identity) as GameObject;
			lootObj.GetComponent<icon_spoil>().iniReagrent(ingredients[typeID]);
			break;
		}


		// The icon rises 110 units over 0.5 s and moves to z -1.
		Tween.MoveLerp(lootObj.transform, 
		               lootObj.transform.position, 
		               new Vector3(lootObj.transform.position.x,lootObj.transform.position.y+110,-1)			, 
		               0.5f, null, EasingType.Sine, Easing.EaseOut, false);
		yield return new WaitForSeconds(0.8f);
		Tween.ChangeAlpha<tk2dBaseSprite>(lootObj.GetComponent<icon_spoil>().sprite_icon_flash.gameObject, 
		                  0,	1,	0.15f, null, EasingType.Sine, Easing.EaseInOut		);

		yield return new WaitForSeconds(0.15f);
		// The icon is destroyed after the flash; the reward itself was given when the icon was set
		// up.
		UnityEngine.Object.Destroy(lootObj);
	}
	/// <summary>
	/// The hold time is divided by the loop counter each pass: 1, 2, 3 and so on. The first gap is
	/// the full hold and later ones shorten quickly.
	/// </summary>
	private IEnumerator fastFlashing(GameObject o, int times, float tHold){
		Transform t = o.transform;
		int vals = 1;
		// The loop runs times - 1 passes and leaves the object hidden at scale 0. With tHold 0.8
		// and times 4 the gaps are 0.8, 0.8 and 0.4, because the first division is by 1.
		while(vals < times){
			t.localScale = new Vector3(1,1,1);
		
			yield return new WaitForSeconds(0.05f);
			
			t.localScale = new Vector3(0,0,0);
			yield return new WaitForSeconds(tHold);
			tHold /= vals;
			vals ++;
		}
	}
	public void INIT_stairsUp(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The up stairs spawn 6 behind the content depth, the down stairs 11.
		blockObject			= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite+6), Quaternion.identity) ;

		tk2dSprite spr = blockObject.GetComponent<tk2dSprite>();
		spr.SetSprite(	res.spriteAtlas["gameCollection"],"hex_up");
		spr.color = new Color(0,0,0,1);
		// Stored with pool "sprite" and number 1, so deleteObject returns it to that pool.
		TempObjectsDict			.Add("stairsUp" , new tempObject(blockObject,"sprite",1));
		((UnityEngine.Object) blockObject).name ="stairsUp";
	}
	/// <summary>
	/// Blocks tapping everywhere and fades the screen to black before the floor change.
	/// </summary>
	public void openStairsUp(){
		guiController.Instance.blackField_dungeon.gameObject.SetActive(true);
		globalVals.notAllowedToTap = true;
		globalVals.notAllowedToTapGlobal = true;
		tween.use.StartCoroutine(tween.use.alpha( guiController.Instance.blackField_dungeon	, 0, 1, 0.2f));
		// Both tap flags stay set here; the controller's goUp_handler takes over the floor change.
		gameController.Instance.StartCoroutine(gameController.Instance.goUp_handler());
	}
	public void INIT_stairsDown(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject			= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite+11), Quaternion.identity) ;
		tk2dSprite spr = blockObject.GetComponent<tk2dSprite>();
		spr.SetSprite(	res.spriteAtlas["gameCollection"],"hex_down");
		spr.color = new Color(0,0,0,1);
		((UnityEngine.Object) blockObject).name  ="stairsDown";
		TempObjectsDict			.Add("stairsDown" , new tempObject(blockObject,"sprite",1) );
	}
	/// <summary>
	/// Same as openStairsUp, but the tap flags are set before the black field is shown and
	/// goDown_handler runs.
	/// </summary>
	public void openStairsDown(){
		globalVals.notAllowedToTap = true;
		globalVals.notAllowedToTapGlobal = true;
		guiController.Instance.blackField_dungeon.gameObject.SetActive(true);
		tween.use.StartCoroutine(tween.use.alpha( guiController.Instance.blackField_dungeon	, 0, 1, 0.2f));
		gameController.Instance.StartCoroutine(gameController.Instance.goDown_handler());	
	}
	public void INIT_boss(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The boss is 25 above the grid position and 0.5 in front of the content depth.
		blockObject	= res.pools[ "monsterPrefab"].Spawn(
					new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123) + 25, depthZ_sprite-0.5f), 
		                                             Quaternion.identity) ;
		((UnityEngine.Object) blockObject).name ="Boss";
		// Stored with an empty pool ID, so deleteObject destroys the boss object.
		TempObjectsDict			.Add("monsterPrefab" , new tempObject(blockObject,string.Empty,2) );
		monster_struct m_struct =  gameController.Instance.dGenerator.generateMonsters();
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.INIT(MONSTERTYPE.boss,m_struct,this);
		// The boss is set up as carrying the key after INIT has run.
		mPref.hasKey			= true;
		
	}
	public void openBoss(){
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		// Taps on an opened boss tile go straight to the monster's own handler; openDragon,
		// openElite, openKey and OpenMonster work the same way.
		mPref.clicked();
	}
	#region SPECIALS
	public void INIT_dragon(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= UnityEngine.Object.Instantiate(res.gamePrefabs["monsterPrefab"],
					new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123) + 10, depthZ_sprite-0.5f), 
		                                          Quaternion.identity) as GameObject;
		((UnityEngine.Object) blockObject).name ="dragon";
		TempObjectsDict			.Add("monsterPrefab" , new tempObject(blockObject,string.Empty,2) );
		// The dragon uses the fixed "m_dragon" entry instead of a generated monster.
		monster_struct m_struct = new monster_struct(res.monsters["m_dragon"],	0);
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.INIT(MONSTERTYPE.normal,m_struct,this);
		// Set after INIT, so it overrides whatever INIT chose.
		mPref.spawnEgg			= true;
	
	}
	public void openDragon(){
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.clicked();
	}
	#endregion SPECIALS
	public void INIT_elite(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= UnityEngine.Object.Instantiate(res.gamePrefabs["monsterPrefab"],
					new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123) + 10, depthZ_sprite-0.5f), 
		                                          Quaternion.identity) as GameObject;
		((UnityEngine.Object) blockObject).name ="elite";
		
		TempObjectsDict			.Add("monsterPrefab" , new tempObject(blockObject,string.Empty,2) );
		monster_struct m_struct =  gameController.Instance.dGenerator.generateMonsters();
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.INIT(MONSTERTYPE.elite,m_struct,this);

	}
	public void openElite(){
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.clicked();
	}
	public void INIT_key(){
		Transform tr		= selfObject.transform;
		tr.position			= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// A normal-type monster that carries the key. The first one shown also starts the monster
		// tutorial.
		blockObject	= UnityEngine.Object.Instantiate(res.gamePrefabs["monsterPrefab"],
				new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123) + 10, depthZ_sprite-0.5f), 
		                                          Quaternion.identity) as GameObject;
		((UnityEngine.Object) blockObject).name ="monsterElite";
		monster_struct m_struct =  gameController.Instance.dGenerator.generateMonsters();
		monsterPrefab mPref 	= blockObject.GetComponent<monsterPrefab>();
		mPref				.INIT(MONSTERTYPE.normal,m_struct,this);
		TempObjectsDict			.Add("monsterPrefab" , new tempObject(blockObject,string.Empty,2) );

		mPref.hasKey			= true;
		if(!globalVals.checkNotify("notify_firstMonster")){
			globalVals.notifyInfo_bools["notify_firstMonster"] = true;
			gameController.Instance.StartCoroutine(coMonsterNotify());
			
		}
	}
	public void openKey(){
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.clicked();
	}
	#region miscObj
	public void INIT_dungeonItem(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= UnityEngine.Object.Instantiate(res.gamePrefabs["Hex_GameItem"],
			                        		new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), 
			                        		Quaternion.identity) as GameObject;
		// The item component receives this tile; taps go to its Open.
		blockObject.GetComponent<Hex_GameItem>().INI(this);
		TempObjectsDict			.Add("hex_dungeonItem" , new tempObject(blockObject,string.Empty,1) );
		((UnityEngine.Object) blockObject).name 	=	("hex_dungeonItem");
			
	}
	public void openDungeonItem(){
		blockObject.GetComponent<Hex_GameItem>().Open();
	}
	public void INIT_bomb(){
		Transform tr					= selfObject.transform;
		tr.position						= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject						= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_bomb");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict			.Add("hex_bomb" , new tempObject(blockObject,"sprite",1) );
		((UnityEngine.Object) blockObject).name = ("hex_bomb");

	}
	public void openBomb(){
		// Queues one bomb on the indicator, blinks the sprite, and removes it in deleteBomb when
		// the blink finishes.
		guiController.Instance.AddIndicatorToQueue("bomb",1,	resIndicator.TYPE.bombs);
		tween.use.StartCoroutine(
			tween.use.colorBlink(
				blockObject.GetComponent<tk2dBaseSprite>(),
				new Color(0,0,0,1),new Color(0.9f,0.9f,0.9f,1), 0.1f,
				true, 
				deleteBomb)
				);
	}
	/// <summary>
	/// Runs as the blink's completion callback; only then does openAction go back to free.
	/// </summary>
	private void deleteBomb(){
		TempObjectsDict["hex_bomb"	].deleteObject();
		TempObjectsDict					.Remove("hex_bomb");
		blockObject						= null;
		openAction				= free;
	}
	#endregion miscObj
	#region crystall
	public void INIT_crystal(){
		// Set as a default; the hero-state check below overwrites it, as well as any open action
		// chooseType gave the tile.
		openAction = openCrystal_Dirty;
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= res.pools[ "crystall"].Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		// With the alchemy state the crystal is clean (crystal_1), otherwise dirty (crystal_4).
		BaseState st = HeroClass.Instance.States.Find(delegate (BaseState _item) {return _item.stateType == STATETYPE.alchemy;});
		if(st!=null){
			blockObject.transform.Find("spr").GetComponent<tk2dSprite>().SetSprite("crystal_1");
			openAction = openCrystal_Clean;
		}else{
			blockObject.transform.Find("spr").GetComponent<tk2dSprite>().SetSprite("crystal_4");
			openAction = openCrystal_Dirty;	
		}
		// Stored with pool "crystall" and number 2, so deleteObject returns it to that pool.
		TempObjectsDict			.Add("crystall",new tempObject(blockObject,"crystall",2) );
		((UnityEngine.Object)blockObject).name = ("crystall");
		soundManager.playSound(res.music[ "Drop_Gem_02"],1,1,false);
		// The crystal notice is shown once; the flag records that it was seen.
		if(!globalVals.checkNotify("notify_crystals")){
			globalVals.notifyInfo_bools["notify_crystals"] = true;
			
			UnityEngine.Object.Instantiate(Resources.Load("menus/notify_crystals") , 
		                        		  new Vector3(320,480,-10), 
		                        		  Quaternion.identity);
		}
	}
	/// <summary>
	/// Lowers by 1 the price of every curse card, every idol on the current floor and every spell
	/// scroll, then calls a per-monster method on every monster on the floor. openCrystal_Dirty
	/// does the same but calls AddMonsterHP on the monsters instead.
	/// </summary>
	public void openCrystal_Clean(){
		soundManager.playSound(res.music[ "spell"],1,1,false);
		res.pools["efx_deadTotem"]	.Spawn(new Vector3(blockObject.transform.position.x,blockObject.transform.position.y,-60), Quaternion.identity);
		for(int i = 0 ; i < gameVals.Instance.curseCards.Count; i++ ){
			if(gameVals.Instance.curseCards[i]!= null){
				gameVals.Instance.curseCards[i].changePrice(	-1	);
			}
		}
		for(int i = 0 ; i < gameVals.Instance.idols[gameController.Instance.currentFLoor].Count; i++ ){
			if(gameVals.Instance.idols[gameController.Instance.currentFLoor][i]!= null){
				gameVals.Instance.idols[gameController.Instance.currentFLoor][i].changePrice(-1);
			}
		}
		for(int i = 0 ; i < Scroll_spell.spells.Count; i++ ){
			if(Scroll_spell.spells[i]!= null){
				Scroll_spell.spells[i].changePrice(-1);
			}
		}
		foreach(monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor]){
			if(m!= null){
				MonsterClass monsterClass = m.MonsterClass;
				monsterClass.crystallWeakness();
			}
		}
		// The crystal is disposed and its key removed, so resetBlock does not touch it again.
		TempObjectsDict["crystall"]	.deleteObject();
		TempObjectsDict					.Remove("crystall");
		blockObject						= null;
		openAction				= free;	
	}
	public void openCrystal_Dirty(){
		soundManager.playSound(res.music[ "spell"],1,1,false);
		res.pools["efx_deadTotem"]	.Spawn(new Vector3(blockObject.transform.position.x,blockObject.transform.position.y,-60), Quaternion.identity);
		for(int i = 0 ; i < gameVals.Instance.curseCards.Count; i++ ){
			if(gameVals.Instance.curseCards[i]!= null){
				gameVals.Instance.curseCards[i].changePrice(	-1	);
			}
		}
		for(int i = 0 ; i < gameVals.Instance.idols[gameController.Instance.currentFLoor].Count; i++ ){
			if(gameVals.Instance.idols[gameController.Instance.currentFLoor][i]!= null){
				gameVals.Instance.idols[gameController.Instance.currentFLoor][i].changePrice(-1);
			}
		}
		for(int i = 0 ; i < Scroll_spell.spells.Count; i++ ){
			if(Scroll_spell.spells[i]!= null){
				Scroll_spell.spells[i].changePrice(-1);
			}
		}

		foreach(monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor]){
			if(m!= null){
				MonsterClass monsterClass = m.MonsterClass;
				monsterClass.AddMonsterHP();
			}
		}
		TempObjectsDict["crystall"]	.deleteObject();
		TempObjectsDict					.Remove("crystall");
		blockObject						= null;
		openAction				= free;	
	}
	#endregion crystall
	#region coin
	public void INIT_coinCopper(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The coin sits 10 above the grid position and comes from the "coin" pool.
		blockObject	= res.pools[ "coin"].Spawn(	new Vector3(78.2f + (current_piece_xpos * 121.5f),		        210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_money_1_3");
		TempObjectsDict			.Add("copperCoin" , new tempObject(blockObject,"coin",2) );
		((UnityEngine.Object)blockObject).name 	= ("copperCoin");
	}
	public void openCoinCopper(){
		res.pools [ "efx_coinClicked"]	.Spawn(blockObject.transform.position, Quaternion.identity);
		GameObject efObj	= res.pools[ "efx_coinsMove"]	.Spawn(new Vector3(blockObject.transform.position.x		,blockObject.transform.position.y	,	10), Quaternion.identity) ;
		// The coin flow travels to the coin counter over 0.7 s.
		efObj				.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_COINS,"showCoinChange",.7f);
		soundManager		.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]],1,	1,	false);
		// With a doubleCoin value of 2 the amount doubles; a value of 1.5 truncates to 1 and
		// leaves it unchanged.
		int goldVal	= gameVals.COPPER_AMOUNT ;
		if(Messenger.eventTable.ContainsKey("event_TakeCoin")){Messenger.Broadcast("event_TakeCoin");}
		// A "doubleCoin" buff multiplies the amount by its value, truncated to an int.
		baseBuff buff	= baseBuff.baseBuffs.Find(delegate (baseBuff _item) { return _item.id == "doubleCoin";});
		if(buff!= null){
			goldVal		*= (int)buff._value;
		}
		// 0.7 is passed to AddGold, the same figure as the flow effect's duration.
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(goldVal , 0.7f));

		TempObjectsDict["copperCoin"].deleteObject();
		TempObjectsDict.Remove("copperCoin");
		blockObject			= null;
		openAction	= free;
		// A copper-specific event follows the general coin event; the gold coin has its own, at
		// the end of openCoinGold.
		if(Messenger.eventTable.ContainsKey("event_TakeCopperCoin")){Messenger.Broadcast("event_TakeCopperCoin");}
	}
	public void INIT_coinSilver(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= res.pools[ "coin"].Spawn(	new Vector3(78.2f + (current_piece_xpos * 121.5f),		        210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_money_1_2");
		TempObjectsDict			.Add("silverCoin" , new tempObject(blockObject,"coin",2) );
		((UnityEngine.Object)blockObject).name	= ("silverCoin");
	}
	public void openCoinSilver(){
		res.pools["efx_coinClicked"]	.Spawn(blockObject.transform.position, Quaternion.identity);
		// Set to free first, so a second tap during the effects does nothing.
		openAction			= free;
		GameObject efObj	= res.pools["efx_coinsMove"]	.Spawn(new Vector3(blockObject.transform.position.x		,blockObject.transform.position.y	,	10), Quaternion.identity) ;
		
		int goldVal	= gameVals.SILVER_AMOUNT ;
		
		soundManager.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]],1,	1,	false);
		if(Messenger.eventTable.ContainsKey("event_TakeCoin")){Messenger.Broadcast("event_TakeCoin");}
		baseBuff buff	= baseBuff.baseBuffs.Find(delegate (baseBuff _item) { return _item.id == "doubleCoin";});
		if(buff!= null){
			goldVal		*= (int)buff._value;
		}
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(goldVal , 0.7f));
		
		efObj				.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_COINS,"showCoinChange",0.7f);
		blockObject			= null;
		TempObjectsDict["silverCoin"].deleteObject();
		TempObjectsDict.Remove("silverCoin");
	}
	public void INIT_coinGold(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= res.pools[ "coin"].Spawn(	
	                	new Vector3(78.2f+ (current_piece_xpos * 121.5f),		210f+ (current_piece_ypos * 123)+10, depthZ_sprite), 
		                                Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_money_1_1");
		TempObjectsDict			.Add("goldenCoin" , new tempObject(blockObject,"coin",2) );
		((UnityEngine.Object)blockObject).name = ("goldenCoin");
		// The blink is given a name built from the tile's grid position, so each gold coin has its
		// own blink.
		tween.use.StartCoroutine( 
			tween.use.colorBlink(
				blockObject.GetComponent<tk2dBaseSprite>(),
				new Color(100f/255f,85f/255f,42f/255f,1)	,0.7f,	false,"goldenCoin_"+current_piece_xpos+"_"+current_piece_ypos)
		);
	}
	public void openCoinGold(){
		res.pools[ "efx_coinClicked"]	.Spawn(blockObject.transform.position, Quaternion.identity);
		int goldVal	= gameVals.GOLD_AMOUNT ;

		soundManager.playSound(res.music[coinDrops[UnityEngine.Random.Range(0,coinDrops.Length)]],1,	1,	false);
		if(Messenger.eventTable.ContainsKey("event_TakeCoin")){Messenger.Broadcast("event_TakeCoin");}
		baseBuff buff	= baseBuff.baseBuffs.Find(delegate (baseBuff _item) { return _item.id == "doubleCoin";});
		if(buff!= null){
			goldVal		*= (int)buff._value;
		}
		gameState.Instance.StartCoroutine(guiController.Instance.AddGold(goldVal , 0.7f));
		openAction					= free;
		GameObject efObj			= res.pools[ "efx_coinsMove"]	.Spawn(new Vector3(blockObject.transform.position.x		,blockObject.transform.position.y	,	10), Quaternion.identity) ;
		efObj						.GetComponent<movingEffectHandler>().INI(creatureGUI.POS_COINS,"showCoinChange",0.7f);
		
		blockObject					= null;
		TempObjectsDict["goldenCoin"].deleteObject();
		TempObjectsDict.Remove("goldenCoin");
		if(Messenger.eventTable.ContainsKey("event_TakeGoldenCoin")){Messenger.Broadcast("event_TakeGoldenCoin");}
	}


	#endregion coin
	#region idols
	public void INIT_idolShield(){

		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= UnityEngine.Object.Instantiate(res.gamePrefabs["idol"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite-3), Quaternion.identity) as GameObject;
		// The idol component gets this tile and its idol type; taps go to its GetHit, and
		// removeIdol resets the tile when the idol is finished.
		blockObject.GetComponent<idol>().INI(this,	"idol_def",1,idol.IDOLTYPE.shield);
		((UnityEngine.Object) blockObject).name ="idol_def";
	}
	public void open_idolShield(){
		idol getIdol 	=  blockObject.GetComponent<idol>();
		getIdol.GetHit();
	}
	public void INIT_idolHeal(){
		Transform tr			= selfObject.transform;
		tr.position				= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject				= UnityEngine.Object.Instantiate(res.gamePrefabs["idol"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite-3), Quaternion.identity) as GameObject;
		blockObject.GetComponent<idol>().INI(this,	"idol_heal",4,idol.IDOLTYPE.heal);
		((UnityEngine.Object) blockObject).name ="idol_heal";
		if(!globalVals.checkNotify("notify_firstTotem")){
			globalVals.notifyInfo_bools["notify_firstTotem"] = true;

			// The tutorial bubble goes 100 units above the tile. Above y 650 it moves 400 down
			// instead, and the arrow flips to point up. The result is clamped to x 190..440 and y
			// 0..960.
			block b = this;
			Vector3 pos= b.selfObject.transform.position	- new Vector3(0,-100,10);
			
			Vector3 arrowPos = new Vector3(0,-5,-31);
			// For a tile at (100, 600): pos starts at (100, 700), which is above 650, so it drops
			// to 300. The tile at 600 is above that, so the arrow flips. The clamp then moves x to
			// 190, giving (190, 300, 0).
			if(pos.y > 650){
				pos -= new Vector3(0,400,0);
				if(b.selfObject.transform.position.y > pos.y){
					arrowPos = new Vector3(0,220,0f);
				}
			}
			pos				= new Vector3(Mathf.Clamp(pos.x,190	,440),Mathf.Clamp(pos.y,0,960),0);
			GameObject tut	= UnityEngine.Object.Instantiate(Resources.Load("menus/tutor_idol"), pos,	Quaternion.identity)as GameObject;
			tut.GetComponent<TutorHandler>()
				.INI_rot(res.localization["tutors"]["t_firstTotem"],
				 "idol_key",
				 tut.GetComponent<TutorHandler>().End	,true	,	
				 arrowPos,selfSprite.transform.position	+ new Vector3(6,6,0));

		}
	}
	public void open_idolHeal(){
		idol getIdol 	=  blockObject.GetComponent<idol>();
		getIdol.GetHit();
	}
	#region randomTrap
	public void INIT_randomTrap(){
		// Skull and ash markers are disposed first, since this idol takes their place.
		if(TempObjectsDict.ContainsKey("skullTrap")){TempObjectsDict["skullTrap"].deleteObject();TempObjectsDict.Remove("skullTrap");}
		if(TempObjectsDict.ContainsKey("ash"		)){TempObjectsDict["ash"			].deleteObject();TempObjectsDict.Remove("ash");}
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject	= res.pools[ "idol"].Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite-3), Quaternion.identity) ;
		blockObject.GetComponent<idol>().INI(this,	"idol_eye",5	,idol.IDOLTYPE.randomTrap);
		((UnityEngine.Object) blockObject).name ="idol_eye";
	}
	public void openRandomTrap(){
		idol getIdol 	=  blockObject.GetComponent<idol>();
		getIdol.GetHit();
	}
	#endregion randomTrap
	#endregion idols
	#region portals
	public void INIT_portal(){
		// The wire is rolled first. When its 50 roll passes, openPortal is stored as
		// tempOpenAction and taps show the kill-all tip until the wire opens.
		INIT_wire(openPortal,50);
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject				= UnityEngine.Object.Instantiate(res.gamePrefabs["hex_portal"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+25,		depthZ_sprite	), Quaternion.identity) as GameObject;
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict.Add("hex_portal" , new tempObject(blockObject, string.Empty, 0));
		((UnityEngine.Object) blockObject).name ="hex_portal";
		// The portal notice is shown once; the flag records that it was seen.
		if(!globalVals.checkNotify("dialog_firstPortal")){
			globalVals.notifyInfo_bools["dialog_firstPortal"] = true;

			UnityEngine.Object.Instantiate(Resources.Load("prefabs/notify_firstPortal"),Vector3.zero,	Quaternion.identity) ;
		}
	}
	public void openPortal(){
		blockObject.GetComponent<hex_portal>().CLICK(this);
	}
	#endregion portals
	#region banners
	public void INIT_banner(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject				= UnityEngine.Object.Instantiate(res.gamePrefabs["hex_banner"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+25, depthZ_sprite), Quaternion.identity) as GameObject;
		blockObject	.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict			.Add("hex_banner" , new tempObject(blockObject, string.Empty, 0));
		((UnityEngine.Object) blockObject).name ="hex_banner";
	}
	public void openBanner(){
		// Queues 10 on the banner indicator, blinks the sprite, and removes it in deleteBanner
		// when the blink finishes.
		int val	= 10;
		guiController.Instance.AddIndicatorToQueue("banner",val,resIndicator.TYPE.banner);
		tween.use.StartCoroutine(
			tween.use.colorBlink(
				blockObject.GetComponent<tk2dBaseSprite>(),
				new Color(0,0,0,1),new Color(0.9f,0.9f,0.9f,1), 0.1f,
				true, 
				deleteBanner)
		);
	}
	private void deleteBanner(){
		TempObjectsDict["hex_banner"		].deleteObject();
		TempObjectsDict					.Remove("hex_banner");
		blockObject					= null;
		openAction			= free;
	}

	#endregion banners
	#region idol_attack

	public void INIT_attackIdol(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= UnityEngine.Object.Instantiate(res.gamePrefabs["idol"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite-3), Quaternion.identity) as GameObject;
		blockObject.GetComponent<idol>().INI(this,	"idol_attack",4,idol.IDOLTYPE.attack);
		((UnityEngine.Object) blockObject).name ="idol_attack";
		// Shares the "notify_firstTotem" flag with INIT_idolHeal, so only the first totem of
		// either kind shows the tutorial.
		if(!globalVals.checkNotify("notify_firstTotem")){
			globalVals.notifyInfo_bools["notify_firstTotem"] = true;
			
			block b = this;
			Vector3 pos= b.selfObject.transform.position	- new Vector3(0,-100,10);
			
			Vector3 arrowPos = new Vector3(0,-5,-31);
			if(pos.y > 650){
				pos -= new Vector3(0,400,0);
				if(b.selfObject.transform.position.y > pos.y){
					arrowPos = new Vector3(0,220,0f);
				}
			}
			pos				= new Vector3(Mathf.Clamp(pos.x,190	,440),Mathf.Clamp(pos.y,0,960),0);
			GameObject tut	= UnityEngine.Object.Instantiate(Resources.Load("menus/tutor_idol"), pos,	Quaternion.identity)as GameObject;
			tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_firstTotem"],"idol_key",	
			                                         tut.GetComponent<TutorHandler>().End	,true	,	
			                                         arrowPos,selfSprite.transform.position	+ new Vector3(6,6,0));
			
		}
	}
	public void openAttackIdol(){
		idol getIdol 	=  blockObject.GetComponent<idol>();
		getIdol.GetHit();
	}
	public void removeIdol(idol _idolObj){
		// Called once the idol is done; the tile then ignores further taps.
		openAction	= free;
	}
	#endregion idol_attack
	#region ally
	public void INIT_ally(){
		// Unlike most INIT methods this does not move the tile to z 99, and the ally sits on the
		// grid position with no y offset.
		blockObject					= UnityEngine.Object.Instantiate(res.gamePrefabs["hex_ally"] , new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite), Quaternion.identity) as GameObject;
		TempObjectsDict				.Add("ally" , new tempObject(blockObject, string.Empty, 0));
		
		((UnityEngine.Object) blockObject).name ="ally";
		if(!globalVals.checkNotify("notify_firstally")){
			globalVals.notifyInfo_bools["notify_firstally"] = true;
			
			block b = this;
			Vector3 pos= b.selfObject.transform.position	- new Vector3(0,-100,10);
			
			Vector3 arrowPos = new Vector3(0,-5,-31);
			if(pos.y > 650){
				pos -= new Vector3(0,400,0);
				if(b.selfObject.transform.position.y > pos.y){
					arrowPos = new Vector3(0,220,0f);
				}
			}
			pos				= new Vector3(Mathf.Clamp(pos.x,190	,440),Mathf.Clamp(pos.y,0,960),0);
			GameObject tut	= UnityEngine.Object.Instantiate(Resources.Load("menus/tutor_firstAlly"), pos,	Quaternion.identity)as GameObject;
			tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_firstally"],"ally_key",	
			                                         tut.GetComponent<TutorHandler>().End	,true	,	
			                                         arrowPos,selfSprite.transform.position	+ new Vector3(6,6,0));
			
		}
	}
	public void openAlly(){
		// Taps go to the ally component along with this tile.
		blockObject	.GetComponent<Ally>().clicked(this);
	}
	#endregion ally
	#region traps
	public void INIT_trapSave(){
		Transform tr				= selfObject.transform;
		// z 98.9 puts the tile between the opened layer at 98 and the closed layer at 99. This
		// harmless variant, used by RevealTrap, deals no damage.
		tr.position					= new Vector3(tr.position.x,tr.position.y,	98.9f);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite+10), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_trap_1_1");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict				.Add("Trap" , new tempObject(blockObject,"sprite",1));
		((UnityEngine.Object) blockObject).name ="trap";
	}
	public void INIT_trap(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,			layerFREEBLOCK);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), depthZ_sprite+10), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_trap_1_1");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict				.Add("Trap" , new tempObject(blockObject,"sprite",1));
		((UnityEngine.Object) blockObject).name ="trap";
		// Damage is 5% of max HP, rounded; with 100 max HP that is 5. A hero with the matching
		// state heals instead. The "SaveFromTrap" buff cancels the damage, and zero damage skips
		// the hit effects.
		gameVals.Instance.vals_stepedOnTraps	++	;
		int damage	= Mathf.RoundToInt(HeroClass.Instance._HP.maxVal* 0.05f);
 
		BaseState st = HeroClass.Instance.States.Find(delegate (BaseState _item) {return _item.stateType == STATETYPE.mazahizmHero;});

		if(st != null){
			// The heal amount comes from the item of the matching hero state.
			int val		= st.item.final_passiveVal;
			GameObject efx2 = res.pools[ "efx_redFlow"].Spawn(selfObject.transform.position, Quaternion.identity);
			efx2		.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_HEROHEART - new Vector3(0,0,1),"healthBlastEffect");
			// The heal lands 0.3 s later, in time with the red flow effect.
			gameController.Instance.StartCoroutine(coSendAid(val));
		}else{
			if(Messenger.eventTable.ContainsKey("event_StepOnTrap")){Messenger.Broadcast("event_StepOnTrap");}
			// Only the buff's presence matters; its value is not read.
			baseBuff trapSave		= baseBuff.baseBuffs.Find(delegate (baseBuff _i) { return _i.id == "SaveFromTrap";});
			if(trapSave!= null){
				damage = 0;
			}
			if( damage != 0){
				HeroClass.Instance		.ApplyDamage(damage,false); 
				res.pools["trapDamage"]	.Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+4, 10), Quaternion.identity) ;
				guiController.Instance.BlinkDungeonShadow(new Color(1,0,0,0.75f));
				soundManager.playSound(res.music[	"curse"],1,	1,false);
			}
		}
	}
	private IEnumerator coSendAid(int amount){
		yield return new WaitForSeconds(0.3f);
		BuffListener.Instance.AddHealth_Amount(amount);
	}
	public void openTrap(){
	}
	#endregion traps
	#region aids
	public void INIT_altarMN(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+12, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"altar_mana");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		// The spark spawns 4 above the grid position and 3 nearer than the content depth, parented
		// to the altar.
		GameObject shotObj			= res.pools[ "efx_altarManaSpark"].Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+4, depthZ_sprite-3), Quaternion.identity) ;
		shotObj.transform.parent	= blockObject.transform; 
		((UnityEngine.Object) shotObj).name = "efx_altarManaSpark";
		TempObjectsDict				.Add("altar_mana" , new tempObject(blockObject,"sprite",1));
		TempObjectsDict				.Add("efx_altarManaSpark",new tempObject(shotObj,	 "efx_altarManaSpark",2)	);
		((UnityEngine.Object) blockObject).name ="altarHeal";
		// Overrides any open action chooseType gave the tile; it takes effect on the first tap
		// after the tile opens.
		openAction					= openaltarMN;
	}

	public void openaltarMN(){
		// Marking the spark as shot hands its cleanup to the effect. It is removed from the
		// dictionary so the tile does not delete it too.
		TempObjectsDict["efx_altarManaSpark"].o.GetComponent<effectHandler>().shot = true;
		TempObjectsDict					.Remove("efx_altarManaSpark");
		GameObject flow					= res.pools[ "efx_blueFlow"].Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+4, depthZ_sprite-1), Quaternion.identity) ;
		flow							.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_HEROMANABAR,"endBlueFlow",.75f);
		gameState.Instance				.StartCoroutine(AddManaAltar()); 
		Vector3 pos	= blockObject.transform.position;
		res.pools["efx_deadTotem"]	.Spawn(new Vector3(pos.x,pos.y,pos.z - 10), Quaternion.identity);
		// The altar stays on the tile with its spent sprite; only openAction changes to free.
		blockObject						.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"altar_mana_d");
		openAction						= free;
		gameVals.Instance.vals_altarFound++;
	}
	private IEnumerator AddManaAltar(){
		yield return new WaitForSeconds(0.75f);
		// Adds 5 mana after 0.75 s, the duration given to the blue flow effect.
		gameController.Instance.gVals.mana += 5;
	}
	public void INIT_tavern(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+12, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_tavern");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict				.Add("tavern" , new tempObject(blockObject,"sprite",1));
		((UnityEngine.Object) blockObject).name ="tavern";
		// openAction is never reset, so each tap on the opened tavern queues the menu again.
		openAction					= openTavern;
	}
	public void openTavern(){
		guiController.Instance.AddMenuToQueue("menu_tavern");
	}

	public void INIT_altarSkills(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+12, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"altar_turn");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		GameObject shotObj			= res.pools[ "efx_altarSkills"].Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+4, depthZ_sprite-3), Quaternion.identity) ;
		// The skills altar is stored under "altarHP", the same key INIT_altarHP uses.
		TempObjectsDict				.Add("altarHP" , new tempObject(blockObject,"sprite",1));
		TempObjectsDict				.Add("efx_altarSkills",new tempObject(shotObj,	 "efx_altarSkills",2)	);
		((UnityEngine.Object) shotObj).name = "efx_altarSkills";
		((UnityEngine.Object) blockObject).name ="altarSkills";
		openAction					= openaltarSkills;
	}
	public void openaltarSkills(){
		gameVals.Instance.vals_altarFound++;
		TempObjectsDict["efx_altarSkills"].o.GetComponent<effectHandler>().shot = true;
		TempObjectsDict					.Remove("efx_altarSkills");

		Vector3 pos	= blockObject.transform.position;
		res.pools["efx_deadTotem"]	.Spawn(new Vector3(pos.x,pos.y,pos.z - 10), Quaternion.identity);
		
		blockObject						.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"altar_turn_d");
		openAction						= free;
		// The altar switches to its spent sprite and queues the goblin shop menu once.
		guiController.Instance.AddMenuToQueue("menu_goblinShop");
	}

	public void INIT_altarHP(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+12, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"altar_heal");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		GameObject shotObj			= res.pools[ "efx_altarHealSpark"].Spawn(new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+4, depthZ_sprite-3), Quaternion.identity) ;
		TempObjectsDict				.Add("altarHP" , new tempObject(blockObject,"sprite",1));
		TempObjectsDict				.Add("efx_altarHealSpark",new tempObject(shotObj,	 "efx_altarHealSpark",2)	);
		((UnityEngine.Object) shotObj).name = "efx_altarHealSpark";
		((UnityEngine.Object) blockObject).name ="altarHeal";
		openAction					= openaltarHP;
	}
	public void openaltarHP(){

		gameVals.Instance.vals_altarFound++;
		// Heals half of the hero's base HP, rounded; 80 base HP gives 40.
		int val							= Mathf.RoundToInt(HeroClass.Instance. _HP	.baseVal * 0.5f);
		HeroClass.Instance				.UpdateHP(val, false, true);
		TempObjectsDict["efx_altarHealSpark"].o.GetComponent<effectHandler>().shot = true;
		TempObjectsDict					.Remove("efx_altarHealSpark");
		GameObject efx	= res.pools["efx_redFlow"].Spawn(blockObject.transform.position, Quaternion.identity) ;
		efx		.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_HEROHEART - new Vector3(0,0,5),"healthBlastEffect");
		Vector3 pos	= blockObject.transform.position;
		res.pools["efx_deadTotem"]	.Spawn(new Vector3(pos.x,pos.y,pos.z - 10), Quaternion.identity);
		blockObject						.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"altar_heal_d");
		openAction						= free;
	}	
	#endregion aids
	#region monsters
	public void INIT_monster(monster_struct m_struct){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// Only this overload marks an ambush, so tapping the tile triggers the monster's open
		// action at once.
		isAmbushed				= true;
		blockObject	= UnityEngine.Object.Instantiate(res.gamePrefabs["monsterPrefab"],
		                    	new Vector3(78.2f + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123) + 10, depthZ_sprite-0.5f), 
		                                              Quaternion.identity) as GameObject;
		
		((UnityEngine.Object) blockObject).name ="monster";

		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		// The given monster data is used as it is, with no trait filtering.
		mPref.INIT(MONSTERTYPE.normal,m_struct,this);
		TempObjectsDict			.Add("monsterPrefab" , new tempObject(blockObject,string.Empty,2) );
	}
	public void INIT_monster(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);

		blockObject	= UnityEngine.Object.Instantiate(res.gamePrefabs["monsterPrefab"],
		                          new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123) + 10, depthZ_sprite-0.5f), 
		                                              Quaternion.identity) as GameObject;
		
		((UnityEngine.Object) blockObject).name ="monster";
		// Monsters generated through this overload never get the "ambush" trait.
		monster_struct m_struct =  gameController.Instance.dGenerator.generateMonsters_withoutTrait("ambush");
		monsterPrefab mPref 	= blockObject.GetComponent<monsterPrefab>();
		mPref.INIT(MONSTERTYPE.normal,m_struct,this);
		TempObjectsDict			.Add("monsterPrefab" , new tempObject(blockObject,string.Empty,2) );

		if(!globalVals.checkNotify("notify_firstMonster")){
			globalVals.notifyInfo_bools["notify_firstMonster"] = true;
			gameController.Instance.StartCoroutine(coMonsterNotify());
			
		}
	}
	/// <summary>
	/// Waits for the enemy notice to be closed before placing the monster tutorial at this tile.
	/// </summary>
	private IEnumerator coMonsterNotify(){

		GameObject notifyItem2 = UnityEngine.Object.Instantiate(Resources.Load("menus/notify_enemy") , 
		                        		   new Vector3(320,480,-10), 
		                        		   Quaternion.identity) as GameObject;
		// Unity treats a destroyed object as false, so this polls every 0.2 s until the notice is
		// closed.
		while(notifyItem2){yield return new WaitForSeconds(0.2f);}

		
		block b = this;
		Vector3 pos= b.selfObject.transform.position	- new Vector3(0,-100,10);
		
		Vector3 arrowPos = new Vector3(0,-5,-31);
		if(pos.y > 650){
			pos -= new Vector3(0,400,0);
			if(b.selfObject.transform.position.y > pos.y){
				arrowPos = new Vector3(0,220,0f);
			}
		}
		pos				= new Vector3(Mathf.Clamp(pos.x,190	,440),Mathf.Clamp(pos.y,0,960),0);
		GameObject _tut	= UnityEngine.Object.Instantiate(	Resources.Load("menus/tutor_firstMonster"), 
		                              	pos,	Quaternion.identity)as GameObject;
		_tut.GetComponent<TutorHandler>().INI_rot(res.localization["tutors"]["t_firstMonster"],"fMonster_key",	
		                                          _tut.GetComponent<TutorHandler>().End	,true	,	
		                                          arrowPos,	selfSprite.transform.position	+ new Vector3(6,6,0));
	}
	public void OpenMonster(){
		monsterPrefab mPref 	=  blockObject.GetComponent<monsterPrefab>();
		mPref.clicked();
	}
	#endregion monsters
	#region shops
	public void INIT_magicShop(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_mageShop");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict				.Add("hex_mageShop" , new tempObject(blockObject,"sprite",1));
		
		openAction					= openMagicShop;
	}
	public void openMagicShop(){
	}
	#endregion shops
	#region CARROT
	public void INIT_carrot(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The carrot comes from its own pool and is stored with pool number 2, so deleteObject
		// returns it there.
		blockObject					= res.pools[ "hex_carrot"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_carrot");
		TempObjectsDict				.Add("hex_carrot" , new tempObject(blockObject,						"hex_carrot",2));
		((UnityEngine.Object) blockObject).name ="hex_carrot";
	}
	public void openCarrot(){
		// Queues one carrot on the indicator and blinks the sprite; deleteCarrot removes it when
		// the blink ends.
		guiController.Instance.AddIndicatorToQueue("carrot",1,resIndicator.TYPE.carrots);
		tween.use.StartCoroutine(
			tween.use.colorBlink(
				blockObject.GetComponent<tk2dBaseSprite>(),
				new Color(0,0,0,1),new Color(0.9f,0.9f,0.9f,1), 0.1f,
				true, 
				deleteCarrot)
		);
		// Set to free right away, unlike bombs and banners, which wait for the blink to finish.
		openAction				= free;
	}
	private void deleteCarrot(){
		TempObjectsDict["hex_carrot"]	.deleteObject();
		TempObjectsDict					.Remove("hex_carrot");
		blockObject						= null;
	}
	#endregion CARROT
#region MANABOTTLE
	public void INIT_manaBottle(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		// The bottle sits 20 below the grid position.
		blockObject					= res.pools[ "hex_mana"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)-20, depthZ_sprite), Quaternion.identity) ;
		TempObjectsDict				.Add("hex_mana" , new tempObject(blockObject,"hex_mana",													2));
		((UnityEngine.Object) blockObject).name ="hex_mana";
	}
	public void openManaBottle(){
		// Mana is 1 plus the hero's extra mana bonus, the same formula as powerUp_mana.
		int val					= 1 + HeroClass.Instance. tempHeroValues.extraManaBonus;
		Vector3 newPos			= new Vector3(selfObject.transform.position.x , selfObject.transform.position.y, -10);
		BuffListener.Instance	.exploreBlock_addMana(newPos	 	, val);

		TempObjectsDict["hex_mana"	].deleteObject();
		openAction								= free;
		blockObject								= null;
	}
#endregion MANABOTTLE
	public void INIT_greedyDoor(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "greedyDoor"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		// The door handler receives this tile.
		blockObject.GetComponent<GreedyDoorHandler>().INI(this);
		TempObjectsDict				.Add("greedyDoor" , new tempObject(blockObject, "greedyDoor",2));
		((UnityEngine.Object) blockObject).name ="greedyDoor";
	}
	public void openGreedyDoor(){
	 
	}
	#region aidHearts
	public void INIT_aid(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "hex_heart"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_aid");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict				.Add("hex_aid" , new tempObject(blockObject,"hex_heart",2));
		((UnityEngine.Object) blockObject).name ="heart";
		// Overrides any open action chooseType gave the tile.
		openAction					= openAid;
	}
	public void openAid(){
		// Moved 20 nearer in z so the pickup effects play in front of the tile.
		blockObject						.transform.position -= new Vector3(0,0,20);
		res.pools[ "efx_heartPickUp"].Spawn(blockObject.transform.position + new Vector3(0,0,0.5f), Quaternion.identity) ;
		GameObject flow					= res.pools[ "efx_redFlow"].Spawn(blockObject.transform.position, Quaternion.identity) ;
		flow						.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_HEROHEART,"healthBlastEffect");
		tween.use.StartCoroutine(tween.use.scaleBlink(blockObject.GetComponent<tk2dBaseSprite>(),1.3f,0.15f));
		tween.use.StartCoroutine(tween.use.colorChange(blockObject.GetComponent<tk2dBaseSprite>(),new Color(0.4f,0.4f,0.4f,1),0.17f));
		// The reference is dropped before disposal; the dictionary entry still points to the
		// object, so deleteObject can return it to the "hex_heart" pool.
		blockObject						= null;
		TempObjectsDict["hex_aid"	].deleteObject();
		TempObjectsDict					.Remove("hex_aid");
		openAction						= free;
		// The heal runs in addAid after its delay.
		gameState.Instance.StartCoroutine(addAid());

	}
	/// <summary>
	/// The heal is (healHeartFloat + ceil(level / 8)) * (1 + sum of heart-bonus values), rounded
	/// up. For example, 3 base on level 10 gives 3 + 2 = 5; with one 0.5 bonus, ceil(5 * 1.5) = 8.
	/// The 0.65 s wait lines the heal up with the flow effect.
	/// </summary>
	IEnumerator addAid(){
		yield return new WaitForSeconds(0.65f);
		
		
		List<BaseState> states = HeroClass.Instance.States.FindAll(delegate (BaseState _item) {return _item.stateType == STATETYPE.heartHealBonus;});
		
		float baseVal		= gameVals.Instance.healHeartFloat;

		baseVal				+= Mathf.CeilToInt(gameController.Instance.currentDungeonLevel/8f);
		float val			= 1;

		for(int i = 0 ; i < states.Count; i ++){
			val += states[i].item.final_passiveVal;
		}
			int endVal		= Mathf.CeilToInt(baseVal * val);
			HeroClass.Instance		.ApplyHeal(endVal);
	}
	/// <summary>
	/// Returns the content to the "sprite" pool with scale and tint reset, and forgets the
	/// reference.
	/// </summary>
	private void _Destroy(){
		blockObject.transform.parent		= null;
		blockObject.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1);
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		res.pools[ "sprite"].Unspawn(blockObject);
		blockObject							= null;
	}
	/// <summary>
	/// Resets scale and tint, returns the given object to the "sprite" pool, and forgets
	/// blockObject only when it is that object.
	/// </summary>
	private void Destroy(GameObject o){
		blockObject.transform.parent		= null;
		blockObject.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1);
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		res.pools[ "sprite"].Unspawn(o);
		
		if(o == blockObject){
			blockObject						= null;}
		
	}
	#endregion aidHearts
	#region spells
	public void INIT_scroll(){
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= UnityEngine.Object.Instantiate(res.gamePrefabs["hex_scroll"],
		                                          new Vector3(78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+20, depthZ_sprite), 
		                                          Quaternion.identity) as GameObject;
		blockObject.GetComponent<Scroll_spell>().INI_scroll(this);
		// Scales from 0 to 1.2 over 0.2 s; EndScrollAnim then settles it back to 1 over 0.1 s.
		Tween.Scale<GameObject>(blockObject,0,	1.2f,0.2f,EndScrollAnim);
		TempObjectsDict				.Add("spell_scroll" , new tempObject(blockObject, string.Empty, 1));
		((UnityEngine.Object) blockObject).name ="spell_scroll";
	}
	
	private void EndScrollAnim(){
		Tween.Scale<GameObject>(blockObject, 1.2f, 1f,0.1f, null, EasingType.Sine, Easing.EaseIn);
	}
	public void openScroll(){
	}
	/// <summary>
	/// Frees the tile and disposes of the scroll object; the "spell_scroll" key stays in the
	/// dictionary.
	/// </summary>
	public void DestroyScroll(){
		openAction = free;
		TempObjectsDict["spell_scroll"].deleteObject();
	}
	#endregion spells
	#region chest
	public void INIT_redChest(){
		if(TempObjectsDict.ContainsKey("detectorTreasures")){TempObjectsDict["detectorTreasures"].deleteObject();TempObjectsDict.Remove("detectorTreasures");}
		if(TempObjectsDict.ContainsKey("detectorTreasures")){TempObjectsDict["detectorTreasures"].deleteObject();TempObjectsDict.Remove("detectorTreasures");}
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "chestPrefab"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;

		TempObjectsDict				.Add("chest" , new tempObject(blockObject, string.Empty, 1));
		((UnityEngine.Object) blockObject).name ="chest";
		// The tile's openAction is free; the Chest component is set up with its type just below.
		openAction = free;
		blockObject.GetComponent<Chest>().INI(Chest.CHESTTYPE.red,null,false,false);
	}
	public void openRedChest(){
	}
	public void INIT_blueChest(){
 
		if(TempObjectsDict.ContainsKey("detectorTreasures")){TempObjectsDict["detectorTreasures"].deleteObject();TempObjectsDict.Remove("detectorTreasures");}
		if(TempObjectsDict.ContainsKey("detectorTreasures")){TempObjectsDict["detectorTreasures"].deleteObject();TempObjectsDict.Remove("detectorTreasures");}
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "chestPrefab"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		TempObjectsDict				.Add("chest" , new tempObject(blockObject, string.Empty, 1));
		((UnityEngine.Object) blockObject).name ="chest";
		openAction = free;
		blockObject.GetComponent<Chest>().INI(Chest.CHESTTYPE.blue,null,false,false);
	}
	public void openBlueChest(){
		// Expects an "efx_chestSpark" entry to exist in TempObjectsDict.
		TempObjectsDict["efx_chestSpark"].o.GetComponent<effectHandler>().shot = true;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_chest_open_blue");
		openAction = free;
 
		// Gives a 1.5% chance to advance an artifact below progress level 10. If that roll fails,
		// or no artifact qualifies, ordinary loot is drawn by weight instead.
		float val	= 	0.015f;
		// The clamp keeps the chance within 1.5% to 5%; 0.015 is already in range, so it stays as
		// it is.
		val			= Mathf.Clamp(val, 0.015f, 0.05f);
		GameObject isFlashed = null;
		GameObject floatingMenuObj	=	null;
		soundManager.playSound(res.music[ "artefact_find"],1,1,false);
		if(UnityEngine.Random.value <= val){
			List<Artifact> arts	= new List<Artifact>();
			// An artifact qualifies when its level is within the dungeon's artifact level, it is
			// not blocked and its progress is below 10.
			arts = Artifact.ArtifactsInStack.FindAll(delegate (Artifact item){
				return item.level <= globalVals.dInfo.artifact_level 
					&& !item.isBlocked 
					&& item.artifactProgressLevel < 10 ;});
			if(arts.Count !=0){
				Artifact art	=  arts[UnityEngine.Random.Range(0,arts.Count)];
				// Progress rises by one for one randomly chosen qualifying artifact.
				art		.artifactProgressLevel	++;
				floatingMenuObj				= UnityEngine.Object.Instantiate(Resources.Load("menus/menu_simpleItemNotify") , 
				                        		   new Vector3(320,480,0), 
				                        		  Quaternion.identity) as GameObject;
				isFlashed = UnityEngine.Object.Instantiate(res.gamePrefabs["objIcon"] , 
				                              blockObject.transform.position	, 
				                              Quaternion.identity) as GameObject;
				isFlashed.transform.Find("icon").GetComponent<tk2dSprite>().SetSprite( art.artifactSpriteID);
				gameState.Instance.StartCoroutine(coShowObject(isFlashed, floatingMenuObj, art.lootName,res.localization["words"]["statsIncreased"],null));
				// Returning here skips the ordinary loot and the chest-loot event.
				return;
			}
		}
		floatingMenuObj				= UnityEngine.Object.Instantiate(Resources.Load("menus/menu_simpleItemNotify") , 
		                        		  new Vector3(320,480,0), 
		                        		  Quaternion.identity) as GameObject;
		isFlashed = UnityEngine.Object.Instantiate(res.gamePrefabs["objIcon"] , 
		                              blockObject.transform.position	, 
		                              Quaternion.identity) as GameObject;
		List<float> chances	= new List<float>();
		List<ItemLoot> loot = globalVals.playerLoots.FindAll(delegate (ItemLoot _item) {	return _item.level <= globalVals.dInfo.loot_level;	});
								
		foreach(ItemLoot item in loot){
			chances.Add(item._chance);
		}
		
		int selectedIndex	= Tween.Choose(chances);
		// The chosen loot entry's stored amount rises by one.
		loot[selectedIndex]	.amount ++;
		isFlashed.transform.Find("icon").GetComponent<tk2dSprite>().SetSprite( loot[selectedIndex].lootSpriteID);
		gameState.Instance.StartCoroutine(coShowObject(isFlashed, floatingMenuObj,
		                                               loot[selectedIndex].lootName,string.Empty,
		                                               null)
		); 
		// Raised only for ordinary loot, and only when the event table has the name.
		if(Messenger.eventTable.ContainsKey("event_chestLoot")){Messenger.Broadcast("event_chestLoot");}
	}
	/// <summary>
	/// Same animation as coShowObject, with the artefact sound played first.
	/// </summary>
	private IEnumerator coShowObject_fromChest(GameObject o , GameObject menu, string leib,	string leibName,Action act){
		soundManager.playSound(res.music[ "artefact_find"],1,1,false);
		Tween.Scale<GameObject>	(o 		, 0f, 	0.8f								, 0.25f		);
		Tween.MoveLerp			(o.transform	, o.transform.position - new Vector3(0,0,30), o.transform.position + new Vector3(0,135,0), 0.7f, null, EasingType.Sine, Easing.EaseOut, true);
		yield return new WaitForSeconds(0.75f);
		Tween.transfromVals.Remove(o.transform);
		menu.GetComponent<SimpleItemNotify>().INI(0.8f , leib,leibName, o, act);
		gameState	.Instance.StartCoroutine(Tween._Rotate(	o.transform, 1,	new Vector2(0,720),		EasingType.Sine, Easing.EaseOut		));
		
		Tween.Scale<GameObject>	(o 		, 0.5f, 1.1f		, 1f);
		Tween.MoveLerp			(o.transform, o.transform.position, new Vector3(320,480,-12)	, 1f, null, EasingType.Sine, Easing.EaseOut, true);
		yield return 0;
	}
	/// <summary>
	/// Shows the first-loot dialog once; the flag records that it was seen.
	/// </summary>
	private void showFirstItemDialog(){
		if(!globalVals.checkNotify("dialog_firstLoot")){
			globalVals.notifyInfo_bools["dialog_firstLoot"] = true;
			UnityEngine.Object.Instantiate(Resources.Load("prefabs/dialog_firstLoot"),new Vector3(320,480,0),	Quaternion.identity) ;
		}
	}
	public void INIT_chest(){
		if(TempObjectsDict.ContainsKey("detectorTreasures")){TempObjectsDict["detectorTreasures"].deleteObject();TempObjectsDict.Remove("detectorTreasures");}
		Transform tr				= selfObject.transform;
		tr.position					= new Vector3(tr.position.x,tr.position.y,layerFREEBLOCK);
		blockObject					= res.pools[ "chestPrefab"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		TempObjectsDict				.Add("chest" , new tempObject(blockObject, string.Empty, 1));
		((UnityEngine.Object) blockObject).name 	=	("chest");
	}
	public void openChest(){
		// Taps on an opened plain chest do nothing at tile level.
		openAction			= free;
	}
	private void deleteChest(){
		openAction						= free;
		TempObjectsDict["chest"	].deleteObject();
		// Dictionary.Remove returns false for an absent key and does not throw, so removing
		// "efx_chestSpark" is harmless when it was never added.
		TempObjectsDict					.Remove("efx_chestSpark");
		TempObjectsDict					.Remove("chest");
		blockObject						= null;
	}
	private IEnumerator openChestMenu(){
		// Queues the new-loot menu 0.1 s later.
		yield return new WaitForSeconds(0.1f);
		guiController.Instance.AddMenuToQueue("notify_newLoot");
	}
	#endregion chest
	#region special_blocks
	#region levers
	/// <summary>
	/// Gates this tile behind a lever placed on a random closed free tile. Range(0,100) gives
	/// 0..99, so with WIRECHANCE 15 the wire is made when the roll is 0..15, about 16% of the time.
	/// The tile is skipped if a level door is nearby or no free closed tile exists.
	/// </summary>
	public void INIT_wire(Action tempAction){
		// The roll passes for 0..15 and fails for 16..99.
		if(WIRECHANCE < UnityEngine.Random.Range(0,100) ){
			return;
		}
		// The tile gets no wire when the level-door check reports true.
		if(checkNearestBlocksForLever(gameController.Instance.currentFLoor)){
			return;
		}
		block b = checkForClosedBlocks(gameController.Instance.currentFLoor);
		if(b == null){
			return;
		}
		// The lever is set up on another tile by direct assignment, bypassing chooseType.
		// checkForClosedBlocks picked that tile because it was still free.
		b							.initAction 		= b.INI_lever;
		b							.blockType 			= BLOCKTYPE.lever;
		// The real open action is held back; until the lever is pulled, taps run clickWire and
		// show the kill-all tip.
		tempOpenAction				= tempAction;
		openAction					= clickWire;
		// The event name carries the lever's coordinates and floor, so each lever opens only its
		// own wire. Any earlier listener under that name is removed first so openWire is not
		// registered twice.
		if(Messenger.eventTable.ContainsKey("openWire"+b.current_piece_xpos+"_"+b.current_piece_ypos+"_"+gameController.Instance.currentFLoor) ){
			Messenger.RemoveListener("openWire"+b.current_piece_xpos+"_"+b.current_piece_ypos+"_"+gameController.Instance.currentFLoor, openWire);
		}
		Messenger.AddListener("openWire"+b.current_piece_xpos+"_"+b.current_piece_ypos+"_"+gameController.Instance.currentFLoor, openWire);
		// The wire sits at a fixed z of 50.5 and is parented to this tile.
		GameObject g					= res.pools[ "sprite"].Spawn(	new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), 50.5f), Quaternion.identity) ;
		g							.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_wire");
		g							.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		((UnityEngine.Object) g).name = "hex_wire"+ current_piece_xpos	+"_"+current_piece_ypos+"_"+gameController.Instance.currentFLoor;
		g.transform.parent = selfObject.transform;
		// Keyed "hex_wire" so openWire can find the sprite and resetBlock can return it to the
		// "sprite" pool.
		TempObjectsDict					.Add("hex_wire" , new tempObject(g,"sprite",1));
	}
	/// <summary>
	/// Wire variant used by portals and swords. It listens on the shared "WireChest" event and
	/// immediately tries openWire. If no monsters remain the wire opens at once, otherwise it stays
	/// closed until a later broadcast. A chance of 50 passes for rolls 0..50, about 51%.
	/// </summary>
	public void INIT_wire(Action tempAction, int chance){
		if(chance < UnityEngine.Random.Range(0,100) ){
			return;
		}
		tempOpenAction				= tempAction;
		openAction					= clickWire;
		// Every wire of this kind listens on the same "WireChest" name, so one broadcast checks
		// all of them.
		Messenger.AddListener("WireChest", openWire);
		// The wire sits at a fixed z of 12.2.
		GameObject g					= res.pools[ "sprite"].Spawn(	new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123), 12.2f), Quaternion.identity) ;
		g							.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_wire");
		g							.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		((UnityEngine.Object) g).name = "hex_wire"+ current_piece_xpos	+"_"+current_piece_ypos+"_"+gameController.Instance.currentFLoor;
		g.transform.parent = selfObject.transform;
		
		TempObjectsDict					.Add("hex_wire" , new tempObject(g,"sprite",1));
		// Checked at once: on a floor with no monsters left the wire opens while the tile is still
		// being set up.
		openWire();
	}
	public void clickWire(){
		// Shows the "kill_allTip" text at (320, 580).
		GameObject tO				= res.pools[ "textObject"].Spawn(new Vector3(320,580,0)											, Quaternion.identity) as GameObject;
		gameController.Instance.StartCoroutine(gameController.Instance.createInGameInfoSimple(tO, "kill_allTip"));
	}
	/// <summary>
	/// The wire stays shut while any monster remains. Once it opens, the tile's real open action is
	/// restored from tempOpenAction.
	/// </summary>
	public void openWire(){
		if(gameController.Instance.monstersAmount > 0){
			return;
		}
		
		GameObject obj	= TempObjectsDict["hex_wire"].o;
		// The wire fades to alpha 0 over 0.4 s and slides 300 units vertically over 0.5 s.
		tween.use.StartCoroutine(tween.use.alpha(obj.GetComponent<tk2dSprite>(), 0, 0.4f));
		tween.use.StartCoroutine(tween.use.SlideOffSet(obj.transform, 300, 0.5f, tween.SIDE.VERT));
		 
		soundManager.playSound(res.music[ "Vorota_open"],0.7f,	1,	false); 
		// From now on taps run the gated content's real open action.
		openAction			= tempOpenAction;
		
		Messenger.RemoveListener("WireChest", openWire);
	}
	public void INI_lever(){
		// The lever spawns at the grid position with no y offset.
		blockObject					= res.pools[ "sprite"].Spawn(	new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)	, depthZ_sprite), Quaternion.identity) ;
		blockObject	.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_switch_off");
		blockObject	.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict					.Add("hex_Lever" , new tempObject(blockObject,"sprite",1));
		((UnityEngine.Object) blockObject).name = "hex_Lever"+current_piece_xpos+"_"+current_piece_ypos+"_"+gameController.Instance.currentFLoor;
		// Overrides any earlier open action, so the lever tile's taps switch the lever.
		openAction 					= openLever;
	}
	/// <summary>
	/// Switching the lever fires its per-coordinate event first, then drops the listener, so each
	/// wire opens only once.
	/// </summary>
	public void openLever(){
	 
		tk2dSprite spr							= blockObject.GetComponent<tk2dSprite>();
		spr.spriteId							= spr.GetSpriteIdByName("hex_switch_on");
		Messenger.Broadcast("openWire"+current_piece_xpos+"_"+current_piece_ypos+"_"+gameController.Instance.currentFLoor);
		Messenger.RemoveListener("openWire"+current_piece_xpos+"_"+current_piece_ypos+"_"+gameController.Instance.currentFLoor, openWire);
		openAction								= free;
	}
	#endregion levers
	#region sword
	public void INIT_sword(){
		// The wire is rolled first, then the sword is spawned whether or not the wire exists.
		INIT_wire(openSword,50);
		blockObject					= res.pools[ "sword"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_sword_1_1");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		// Stored with pool "sword" and number 2, so deleteObject returns it to that pool.
		TempObjectsDict				.Add("hex_sword_1_1" , new tempObject(blockObject,"sword",2));
	}
	public void openSword(){
		blockObject						.transform.position -= new Vector3(0,0,20);
		res.pools[ "efx_swordPickUp"]	.Spawn(blockObject.transform.position + new Vector3(0,0,0.5f), Quaternion.identity) ;
		GameObject flow					= res.pools[ "efx_yellowFlow"].Spawn(blockObject.transform.position, Quaternion.identity) ;
		flow						.GetComponent<movingEffectHandler>()	.INI(creatureGUI.POS_HEROATTACKBAR,"swordBlastEffect");
		tween.use.StartCoroutine(tween.use.scaleBlink(blockObject.GetComponent<tk2dBaseSprite>(),	1.3f,	0.15f));
		tween.use.StartCoroutine(tween.use.colorChange(blockObject.GetComponent<tk2dBaseSprite>(),new Color(0.4f,0.4f,0.4f,1),0.17f));
		openAction						= free;
		int val	= 1;
		// Each sword raises the hero's attack by 1.
		HeroClass.Instance.UpdateAT(val);
		blockObject						= null;
		TempObjectsDict["hex_sword_1_1"	].deleteObject();
		TempObjectsDict					.Remove("hex_sword_1_1");
	}
	#endregion sword
	#region grave
	public void INIT_grave(){
		// The grave spawns 10 above the grid position.
		blockObject					= res.pools[ "sprite"].Spawn(new Vector3(	78.2f  + (current_piece_xpos * 121.5f),210f	 + (current_piece_ypos * 123)+10, depthZ_sprite), Quaternion.identity) ;
		blockObject.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"hex_dead");
		blockObject.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		TempObjectsDict				.Add("gravestone" , new tempObject(blockObject,"sprite",1));
	}
	public void openGrave(){
		// The first tap flashes and removes the gravestone and queues the stash menu; later taps
		// run openStashClick.
		openAction	= 	openStashClick;
		Tween.ChangeColor<tk2dBaseSprite>(blockObject, new Color(0,0,0,1),new Color(0.4f,0.4f,0.4f,1), 0.3f, null, EasingType.Quadratic, Easing.EaseWithReturn);
		blockObject						= null;
		TempObjectsDict["gravestone"	].deleteObject();
		TempObjectsDict					.Remove("gravestone");
		guiController.Instance.AddMenuToQueue("menu_stash");
	}
	private void openStashClick(){
		// Flashes grey and back with a quadratic ease over 0.3 s.
		Tween.ChangeColor<tk2dBaseSprite>(blockObject, new Color(0,0,0,1),new Color(0.4f,0.4f,0.4f,1), 0.3f, null, EasingType.Quadratic, Easing.EaseWithReturn);
	}
	#endregion grave
	#endregion special_blocks
	#region SANDBOX_INFO
	#region checkMethods
	/// <summary>
	/// Scans the 3×3 neighbourhood chosen by crossBitMask, where cell [i,j] is the offset (i-1,
	/// j-1), and reports true if any chosen neighbour holds the key.
	/// </summary>
	public bool checkNearestBlocksForElite(int floor){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMask;
		int x = 0;
		int y = 0;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					x = current_piece_xpos	+ i -1;
					y = current_piece_ypos	+ j -1;
					// The flat index is clamped into the list instead of skipping off-grid cells.
					// On edge tiles a neighbour outside the grid maps to the first or last block,
					// or a wrapped column, rather than being ignored.
					block _block			= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
					if(_block.blockType == BLOCKTYPE.key){
						return true;
					}
				}
			}
		}
		return false;
		
	} 
	
	/// <summary>
	/// Collects the monster components of every monster-type neighbour under crossBitMask, on the
	/// given floor and around the given coordinates. With the clamped index, two cells can land on
	/// the same tile and add it twice.
	/// </summary>
	public List<monsterPrefab> ReturnNearestBlocksForMonster(int floor,int _px,int _py){
		List<monsterPrefab> mList = new List<monsterPrefab>();
		
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMask;
		int x = 0;
		int y = 0;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					x = _px	+ i -1;
					y = _py	+ j -1;
					block _block			= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
					if(_block.blockType == block.BLOCKTYPE.monster){
						// A monster-type neighbour needs a monsterPrefab on its blockObject for
						// this to work.
						mList.Add(_block.blockObject.GetComponent<monsterPrefab>());
					}
				}
			}
		}
		return mList;
		
	}  
	/// <summary>
	/// Returns true if the cross mask holds more than one monster, or if the monster mask holds
	/// any. In 20% of calls the monster-mask hit is dropped, so adjacent monsters are sometimes
	/// allowed.
	/// </summary>
	public bool checkNearestBlocksForMonster(int floor){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cross			= gameController.Instance.dGenerator.crossBitMask;
		int[,] mask				= gameController.Instance.dGenerator.monsterMask;
		int monsterCounter		= 0;
		int allowedAmount		= 1;
		int x					= 0;
		int y					= 0;
		bool nearMonster		= false;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cross[i,j] == 1){
					x 			= current_piece_xpos			+ i - 1;
					y 			= current_piece_ypos			+ j - 1;
					block _block	= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
					if(_block.blockType == BLOCKTYPE.monster){
						// Two monsters under the cross mask give a count of 2, above the allowed
						// 1, so the result is true whatever the roll below.
						monsterCounter ++;
					}
				}
				if(mask[i,j] == 1){
					x 			= current_piece_xpos			+ i - 1;
					y 			= current_piece_ypos			+ j - 1;
					block _block	= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
					if(_block.blockType == BLOCKTYPE.monster){
						nearMonster = true;
					}
				}
			}
		}
		// A roll above 0.8 happens on about 20% of calls.
		if(UnityEngine.Random.Range(0f,1f) > 0.8f){
			nearMonster = false;
		}
		if(monsterCounter > allowedAmount  ||nearMonster){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Reads floor 0 directly, with the strict bounds of AddBlocks, and reports whether any
	/// crossBitMask neighbour is a hole.
	/// </summary>
	public  bool checkCorners(){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMask;
		
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i, j] == 1){
					int x 					= current_piece_xpos 	+ i - 1;
					int y 					= current_piece_ypos 	+ j - 1;
					if(dG.dungeonBlocksDict[0].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 ){
						continue;
					}
					if( x == dG.num_x_blocks ){continue;	}
					if( x == -1 ){continue;}
					block _block		= dG.dungeonBlocksDict[0][		y*dG.num_x_blocks + x];
					if(_block.blockType == BLOCKTYPE.hole ){
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Delegate equality: true only while initAction is this tile's own INIT_free. Golden tiles,
	/// whose actions are free, report false.
	/// </summary>
	public bool checkIfFree(){
		if (initAction == INIT_free){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same clamped neighbourhood scan as checkNearestBlocksForElite, looking for a level door.
	/// </summary>
	public bool checkNearestBlocksForExit(int floor){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMask;
		int x = 0;
		int y = 0;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					x = current_piece_xpos	+ i -1;
					y = current_piece_ypos	+ j -1;
					block _block			= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
					if(_block.blockType == BLOCKTYPE.levelDoor ){
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True for any tile in column 0 or 1 and for any tile on the outer ring of the grid.
	/// </summary>
	public bool checkForCorners(){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		// currentColumn is set outside this class; columns 0 and 1 always count.
		if(currentColumn == 0){			return true;	}
		if(currentColumn == 1){			return true;	}
		if(current_piece_xpos == 0 && current_piece_ypos	== dG.num_y_blocks - 1 ){return true;}//LEFT TOP 
		if(current_piece_xpos == dG.num_x_blocks-1 && current_piece_ypos	== dG.num_y_blocks-1){return true;}//RIGHT TOP
		if(current_piece_xpos == 0 && current_piece_ypos	== 0){return true;}//LEFT BOTTOM
		if(current_piece_xpos == dG.num_x_blocks-1 && current_piece_ypos	== 0){return true;}//RIGHT BOTTOM
		
		if(current_piece_xpos > 0 && current_piece_xpos < dG.num_x_blocks-1 &&  current_piece_ypos	== dG.num_y_blocks-1){return true;}//MIDDLE TOP 
		if(current_piece_xpos > 0 && current_piece_xpos < dG.num_x_blocks-1 &&  current_piece_ypos	== 0){return true;}//MIDDLE BOTTOM
		
		if(current_piece_xpos == 0 && current_piece_ypos	> 0 && current_piece_ypos	< dG.num_y_blocks-1){return true;}//LEFT
		if(current_piece_xpos == dG.num_x_blocks-1 && current_piece_ypos	> 0 && current_piece_ypos	< dG.num_y_blocks-1){return true;}//RIGHT
		return false;
	}
	public bool checkNearestBlocksForLever(int floor){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMaskShadow;
		int x = 0;
		int y = 0;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					x 						= current_piece_xpos	+ i -1;}
					y 						= current_piece_ypos	+ j -1;
					block _block			= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
					if(_block.blockType 	== BLOCKTYPE.levelDoor ){
						return true;
					}
				}
			}
		return false;
	}

	public bool checkNearestBlocksForStairs(int floor){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMask;
		int x = 0;
		int y = 0;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					x = current_piece_xpos	+ i -1;}
				y = current_piece_ypos	+ j -1;
				block _block			= dG.dungeonBlocksDict[floor][Mathf.Clamp(y*dG.num_x_blocks + x,0,dG.dungeonBlocksDict[floor].Count-1)];;
				if(_block.blockType 	== BLOCKTYPE.stairs ){
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Uses the shadow mask, and reports true when any neighbour inside the fixed bounds has hp 0.
	/// </summary>
	public bool checkNearestBlocksOpened(){
		dungeonGenerator dG		= gameController.Instance.dGenerator;
		int[,] cells			= gameController.Instance.dGenerator.crossBitMaskShadow;
		int x = 0;
		int y = 0;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					x 					= current_piece_xpos	+ i -1;
					y 					= current_piece_ypos	+ j -1;
					// Hard bounds 0..4 for x and 0..5 for y index map_blocks directly. They must
					// match that grid's size. A tile counts as opened when its hp is 0.
					if(x>4){continue;}
					if(x<0){continue;}
					if(y<0){continue;}if(y>5){continue;}
					block _block		= dG.map_blocks[x,y] ;
					if(_block.hp		== 0){
						return true;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Picks a random tile on the current floor that is closed, unmarked and still free. This is
	/// where a lever can go. Returns null when none is left. The floor argument is not used; the
	/// current floor is read instead.
	/// </summary>
	public block checkForClosedBlocks(int currentFloor){
		// The list is always built from the current floor.
		List<block> blocks = gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor].FindAll(delegate (block item){
			return !item.opened
				&& item.crossed == 0
					&& item.checkIfFree();
		});
		// Returns null when every tile on the floor is opened, marked or already holds content;
		// INIT_wire then makes no wire.
		if(blocks.Count == 0){
			return null;
		}
		
		block freeBlock		=  blocks[UnityEngine.Random.Range(0,blocks.Count)];
		int id				= freeBlock.current_piece_ypos*6 + freeBlock.current_piece_xpos;
		Debug.Log("LEVERKCREATED: " + id);
		return freeBlock;
	}
	#endregion	checkMethods
	#region crossAdding
	
	
	/// <summary>
	/// Undoes one AddBlocks. The count is clamped at 0 so extra removals cannot go negative. The
	/// mark is shrunk and pooled only when the count reaches 0 and the mark is still active.
	/// </summary>
	public void RemoveBlocks(int x,int y) {
		dungeonGenerator dG	= gameController.Instance.dGenerator;
		if(	 dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 		){ return;	}
		if( x == dG.num_x_blocks ){	return;	}
		if( x == -1 ){	return; }
		block _block	= dG.dungeonBlocksDict[gameController.Instance.currentFLoor][		y*dG.num_x_blocks + x]	;
		if(_block.opened){	return;	}
		_block.crossed	--;
		// The clamp stops the count at 0: removing three times from 2 gives 0, not -1.
		_block.crossed	= Mathf. Clamp(_block.crossed, 0,999);
		if(_block.crossed != 0){return;}
		if(!_block.TempObjectsDict.ContainsKey("crossMark")){return;}
		GameObject cmObj = _block.TempObjectsDict["crossMark"].o;
		
		// An inactive mark is left alone, and so is its dictionary entry.
		if(!cmObj.active){
			return;}
		tween.use.StartCoroutine(tween.use.ScaleSprite(cmObj.GetComponent<tk2dBaseSprite>(), 1, 0, 0.2f));
		// The pool handler returns the mark after 0.2 s, when the shrink ends.
		cmObj.GetComponent<poolHandler>().ReturnToPool(.2f);
		// Removing the key now lets a later AddBlocks on this tile add a new "crossMark" entry
		// without a duplicate-key error.
		_block.TempObjectsDict.Remove("crossMark");
		
		
		
	}
	/// <summary>
	/// Delayed form of _SendBackToPool. The null check after the wait covers an object destroyed in
	/// the meantime.
	/// </summary>
	private IEnumerator SendBackToPool(GameObject o , float t){
		yield return new WaitForSeconds(t);
		if(o == null){yield break;}
		o.transform.parent		= null;
		if(o.GetComponent<tk2dSprite>() != null){
			o.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1);
			o.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);}
		res.pools["sprite"].Unspawn(o);
		// The tile forgets its content reference only when the returned object is that content.
		if(o== blockObject){ 
			blockObject							= null;}
	}
	public void _SendBackToPool(GameObject o ){
		if(o == null){return;}
		o.transform.parent		= null;
		if(o.GetComponent<tk2dSprite>() != null){
			o.GetComponent<tk2dSprite>().scale = new Vector3(1,1,1);
			o.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);}
		res.pools["sprite"].Unspawn(o);
		if(o== blockObject){ 
			blockObject							= null;}
	}
	/// <summary>
	/// Every neighbour chosen by crossBitMask gets one more mark. Each stays blocked until
	/// RemoveBlocks has been called as many times for the same cell.
	/// </summary>
	public void AddBlocks(){
		int[,] cells			= gameController.Instance.dGenerator.crossBitMask;
		
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					AddBlocks(current_piece_xpos	+ i -1, current_piece_ypos	+ j -1	);
				}
			}
		}
	}
	/// <summary>
	/// Reports true for anything that cannot hold a closed tile: off-grid cells, wrapped columns
	/// and opened tiles.
	/// </summary>
	public bool returnOpenedBlock(int x, int y){
		// Uses the same bounds checks as AddBlocks, but reports blocked cells as true instead of
		// skipping them.
		dungeonGenerator dG	= gameController.Instance.dGenerator;
		if(	 dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 		){ return true;	}
		if( x == dG.num_x_blocks ){	return true;	}
		if( x == -1 ){	return true; }
		block _block	= dG.dungeonBlocksDict[gameController.Instance.currentFLoor][		y*dG.num_x_blocks + x]	;
		if(_block.opened){	return true;	}
		return false;
	}
	/// <summary>
	/// Cross marks are reference-counted. Only the 0 to 1 step spawns the mark sprite, and every
	/// call raises `crossed`. Opened tiles and cells off the grid are skipped.
	/// </summary>
	public void AddBlocks(int x,int y) {
		dungeonGenerator dG	= gameController.Instance.dGenerator;
		// Cells are stored row by row at y*num_x_blocks + x. The index bound alone would let x =
		// -1 or x = num_x_blocks wrap onto the next or previous row. For example, with 5 columns,
		// x = -1 and y = 2 gives index 9, the last tile of row 1. The two x checks reject these.
		if(	 dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 		){ return;	}
		if( x == dG.num_x_blocks ){	return;	}
		if( x == -1 ){	return; }
		
		
		block _block	= dG.dungeonBlocksDict[gameController.Instance.currentFLoor][		y*dG.num_x_blocks + x]	;
		
		if(_block.opened){	return;	}
		
		if(_block.crossed == 0 ){
			// The mark is placed 0.1 in front of the target tile and grows from scale 0 to 1 over
			// 0.2 s.
			Vector3 pos		= _block.selfObject.transform.position;
			Vector3 crossPos= new Vector3(pos.x,pos.y, pos.z - 0.1f);
			GameObject cm	= res.pools["cross"].Spawn(crossPos, Quaternion.identity);
			tween.use.StartCoroutine(tween.use.ScaleSprite(cm.GetComponent<tk2dBaseSprite>(), 0, 1, 0.2f));
			cm.name	= "crossMark";
			// Stored in the target tile's dictionary with pool "cross" and number 1, so that
			// tile's reset returns it to the pool.
			_block.TempObjectsDict.Add("crossMark",new tempObject(cm,"cross",1));
			cm.GetComponent<tk2dSprite>().color = new Color(0,0,0,1);
		}
		_block			.crossed++;
	}
	#endregion crossAdding
	#region openUndiscoveredBlocks
	/// <summary>
	/// Opening a hole does not reveal its neighbours. Any other tile clears the undiscovered flag
	/// on the closed tiles in the shadow mask.
	/// </summary>
	public void openUndiscovered(){
		undiscovered = false;
		if(blockType == BLOCKTYPE.hole){
			return;
		}
		// The shadow mask chooses which neighbours are revealed; it is separate from the
		// crossBitMask used for marks.
		int[,] cells			= gameController.Instance.dGenerator.crossBitMaskShadow;
		for(int i = 0; i < 3; i ++ ){
			for(int j = 0; j < 3; j ++ ){
				if(cells[i,j] == 1){
					RevealBlock(current_piece_xpos	+ i -1, current_piece_ypos	+ j -1	);
				}
			}
		}
	}
	public void RevealBlock(int x, int y){
		dungeonGenerator dG	= gameController.Instance.dGenerator;
		// Uses the same bounds and column-wrap checks as AddBlocks.
		if(	 dG.dungeonBlocksDict[gameController.Instance.currentFLoor].Count <=	 y*dG.num_x_blocks + x	|| y*dG.num_x_blocks + x <0 		){ return;	}
		if( x == dG.num_x_blocks ){	return;	}
		if( x == -1 ){	return; }
		block _block	= dG.dungeonBlocksDict[gameController.Instance.currentFLoor][		y*dG.num_x_blocks + x]	;
		// Only closed tiles that are still undiscovered are lit up. Each tile fades to full colour
		// once, together with its decoration sprite.
		if(_block.opened || !_block.undiscovered){	return;	}
		_block.undiscovered	= false;
		tween.use.StartCoroutine(tween.use.colorChange(_block.selfSprite,new Color(	1f,1f,1f	,1),0.2f));
		if(_block.TempObjectsDict.ContainsKey("blockMisk")){
			// The decoration sprite fades with the tile, using the sprite stored in the
			// "blockMisk" entry.
			tween.use.StartCoroutine(tween.use.colorChange(_block.TempObjectsDict["blockMisk"].selfSprite,new Color(1f,1f,1f	,1),0.2f));
		}
	}
	#endregion openUndiscoveredBlocks
	#region detectors
	/// <summary>
	/// Opens a closed, empty, unmarked tile as a harmless trap without a tap. Its own cross mark is
	/// removed first. The opening events fire as for a tap, then INIT_trapSave places the trap
	/// sprite. The tile is queued in the shared openedUndiscoveredBlocks list for the controller.
	/// </summary>
	public void RevealTrap(){
		if(opened){
			return;
		}
		// A tile that already has content is left alone.
		if(blockObject != null){
			return;
		}
		if(crossed != 0){
			// Removes one mark on this tile; a tile with crossed 2 keeps one mark and a count of
			// 1.
			RemoveBlocks(current_piece_xpos, current_piece_ypos);
		}
		// These flags are set before the events fire, so listeners already see the tile as opened.
		opened				= true;
		undiscovered		= false;
		openedWithoutTap	= true;
		initAction			= INIT_trapSave;
		openAction			= free;
		int ran	= UnityEngine.Random.Range(1, 3);
		soundManager.playSound(res.music[ "Blok"+ran],1,1,false);
		// The same break sound and effect as a tapped tile, at the tile's own position.
		res.pools[tileDieEffectID]	.Spawn(selfObject.transform.position	- new Vector3(0,0,2), Quaternion.identity) ;
		localEvent_openBlock();
		gameController.Instance.event_openBlock();
		// INIT_trapSave places the trap sprite, then openWithoutTap redraws the tile and schedules
		// CoDelayeDOpen.
		initAction();
		openWithoutTap();
		openedUndiscoveredBlocks.Add(this);
		// The controller is told after the tile has been queued in the shared list.
		gameController.Instance.checkUndiscoveredBlocks();
	}
	/// <summary>
	/// Shows the skull marker on a closed tile, creating it on the first call and showing it again
	/// on later calls; deactivate hides it again at once.
	/// </summary>
	public void RevealIdol(bool deactivate = false){
		if(opened){
			return;
		}
		if(!TempObjectsDict.ContainsKey("skullTrap")){
			// Instantiated and stored with an empty pool ID, so deleteObject destroys it.
			GameObject skull	= UnityEngine.Object.Instantiate(res.gamePrefabs["sprite"], selfObject.transform.position + new Vector3(0,0,-3), Quaternion.identity) as GameObject;
			tween.use.StartCoroutine(tween.use.ScaleSprite(skull.GetComponent<tk2dBaseSprite>(), 0, 1, 0.2f));
			skull.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"detector_skull");
			((UnityEngine.Object) skull).name = "skullTrap";
			TempObjectsDict.Add("skullTrap", new tempObject(skull, string.Empty, 0));
		}else{
			Tween.Scale<Transform>(TempObjectsDict["skullTrap"].o, 0, 1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
			TempObjectsDict["skullTrap"].o.SetActive(true);
		}
		if(deactivate && TempObjectsDict.ContainsKey("skullTrap")){
			TempObjectsDict["skullTrap"].o.SetActive(false);
		}
	}
	/// <summary>
	/// Shows the treasure marker on a closed tile in the same way, at scale 1. INIT_bag and the
	/// chest INIT methods dispose of it when their content appears.
	/// </summary>
	public void RevealTreasures(bool deactivate = false){
		if(opened){
			return;
		}
		if(!TempObjectsDict.ContainsKey("detectorTreasures")){
			GameObject detector	= UnityEngine.Object.Instantiate(res.gamePrefabs["sprite"], selfObject.transform.position + new Vector3(0,0,-3), Quaternion.identity) as GameObject;
			tween.use.StartCoroutine(tween.use.ScaleSprite(detector.GetComponent<tk2dBaseSprite>(), 0, 1, 0.2f));
			detector.GetComponent<tk2dSprite>().SetSprite( res.spriteAtlas["gameCollection"],"detector_treasures");
			((UnityEngine.Object) detector).name = "detectorTreasures";
			TempObjectsDict.Add("detectorTreasures", new tempObject(detector, string.Empty, 0));
			TempObjectsDict["detectorTreasures"].o.transform.localScale = new Vector3(1,1,1);
			TempObjectsDict["detectorTreasures"].o.SetActive(true);
		}else{
			TempObjectsDict["detectorTreasures"].o.transform.localScale = new Vector3(1,1,1);
			TempObjectsDict["detectorTreasures"].o.SetActive(true);
		}
		if(deactivate && TempObjectsDict.ContainsKey("detectorTreasures")){
			TempObjectsDict["detectorTreasures"].o.SetActive(false);
			TempObjectsDict["detectorTreasures"].o.transform.localScale = new Vector3(1,1,1);
		}
	}
	/// <summary>
	/// Handle to a spawned object the tile owns, so that resetBlock can dispose of it by the rule
	/// in deleteObject.
	/// </summary>
	public	struct tempObject {
		/// <summary>
		/// The owned object; deleteObject does nothing once it is null or destroyed.
		/// </summary>
		public GameObject	o;
		/// <summary>
		/// Pool key, or an empty string or "none" for objects that were instantiated.
		/// </summary>
		public string		poolID;
		/// <summary>
		/// Decides disposal for pooled objects: 1 and 2 return the object to its pool, and any
		/// other number leaves it in place.
		/// </summary>
		public int			poolNum;
		/// <summary>
		/// Optional sprite reference; RevealBlock uses it to fade the decoration.
		/// </summary>
		public tk2dSprite selfSprite;
		/// <summary>
		/// selfSprite starts as null here; only CreateExtraMisc uses the four-argument constructor.
		/// </summary>
		public tempObject(GameObject o, string poolID = "", int poolNum = 0 ){
			this.o			= o;
			this.poolID		= poolID;
			this.poolNum	= poolNum;
			this.selfSprite = null;
		}
	 	public tempObject(GameObject o, string poolID, int poolNum, tk2dSprite selfSprite ){
			this.o			= o;
			this.poolID		= poolID;
			this.poolNum	= poolNum;
			this.selfSprite = selfSprite;
		}
		/// <summary>
		/// Ownership depends on how the object was made. An empty or "none" pool ID means it was
		/// instantiated and is destroyed. Pool numbers 1 and 2 return it to the named pool. Any
		/// other number with a named pool leaves the object in place.
		/// </summary>
		public void deleteObject(){
			if(o == null){return;}
			// Unparented first, so an object returned to a pool does not stay under this tile's
			// transform.
			o.transform.parent 	= 	null;
			if(poolID == string.Empty){
				UnityEngine.Object.Destroy(o);
				return;
			}
			if(poolID == "none"){
				UnityEngine.Object.Destroy(o);
				return;
			}

			switch(poolNum){
			case 1:
				res.pools[poolID].Unspawn(o);
				break;
			case 2:
				res.pools[poolID].Unspawn(o);
				break;
			}
		}
	}
	#endregion detectors
	#endregion SANDBOX_INFO
}
