/*
 * Drives the in-game HUD as a singleton. Awake stores Instance and hooks Messenger events, mostly
 * pooled effect spawns, while OnEnable and OnDisable pair the pause, attribute-menu and
 * dungeon-trait listeners. Two request counters share dimming overlays among callers, so the first
 * Add fades an overlay in and the last Delete fades it out. Menus and indicators are queued and
 * shown one at a time by coroutines guarded by the showingMenu and showingIndicator flags. Other
 * methods write gold, chest, level and mana values into text meshes and animate the progress bar,
 * chest blink and dungeon-trait counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class guiController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other scripts reach the HUD through it; a second guiController would
	/// overwrite it.
	/// </summary>
	public static guiController Instance;
	//dungeonTrait handlers
	public tk2dTextMesh dungeonTraitNum;
	public tk2dSprite dungeonTraitPic;
	public List<tk2dSprite> list_wallSprites = new List<tk2dSprite>();

	//stats
	public tk2dTiledSprite levelProgressBar;
	public tk2dTextMesh txt_hero_level;
	public tk2dTextMesh txt_hero_name;
	public tk2dTextMesh txt_hero_hp;
	public tk2dTextMesh txt_hero_at;
	public tk2dTextMesh txt_hero_val;
	
	public tk2dTextMesh txt_monster_level;
	public tk2dTextMesh txt_monster_name;
	public tk2dTextMesh txt_monster_hp;
	public tk2dTextMesh txt_monster_at;
	public tk2dTextMesh txt_monster_val;
	
	public tk2dTextMesh txt_goldAmount;
	public tk2dTextMesh txt_chestsAmount;
	public tk2dTextMesh txt_actionPoints;
	public tk2dTextMesh txt_dungeon_number;
	
	public tk2dSlicedSprite blackField_dungeon;
	public tk2dSprite spr_moveWings;
	public tk2dSprite progressBar_indicator;

	public GameObject Menu_AtributesInGameObj;
	public GameObject gui_obj;
	public GameObject obj_pause;
	public tk2dBaseSprite dungeonShadow;
	/// <summary>
	/// Start colour for BlinkDungeonShadow's tween; Start sets it to shadowColor_black.
	/// </summary>
	private Color shadowColor_current;
	private Color shadowColor_black = new Color(0,0,0,0.55f);
	//events
	public event updateValsDelegate updateValsEvent;
	
	//currently shown values
	public Action<string,string> showValIndicatorAction;

	public tk2dTextMesh txt_moves;

	public GameObject gates;
	private int _menuAmount;
	public int menuAmount
	{
		set{_menuAmount = value;}
		get{return _menuAmount;}
	}
	/// <summary>
	/// Removes only the three listeners that OnEnable adds; the Awake listeners stay registered.
	/// Deactivating the GameObject stops its coroutines, so clearing showingMenu keeps a cut-off
	/// showQueuedMenu loop from leaving the flag set and making every later AddMenuToQueue exit at
	/// once.
	/// </summary>
	private void OnDisable()
	{
		Messenger.RemoveListener("GetInfoAboutDungeonTrait", GetInfoAboutDungeonTrait);

		Messenger.RemoveListener("OpenGameAtributeMenu", OpenGameAtributeMenu);
		Messenger.RemoveListener("press_optionsInGame",press_optionsInGame);
		showingMenu = false;
	}
	private void press_optionsInGame()
	{
		obj_pause.SetActiveRecursively(true);
	}
	private void GetInfoAboutDungeonTrait()
	{
		this.AddMenuToQueue("notify_DungeonTrait");
	}
	/// <summary>
	/// How many callers currently want the dungeon black field; inGameGates also decrements it
	/// directly.
	/// </summary>
	public int blackFieldRequests = 0;
	/// <summary>
	/// Request count for the full-screen splashBg overlay.
	/// </summary>
	private int bigBlackFieldRequests = 0;
	/// <summary>
	/// Only the first request fades splashBg from alpha 0 to 0.6 over 0.2 s; later ones just count,
	/// e.g. three Adds need three Deletes before it fades out.
	/// </summary>
	public void AddBigBlackField()
	{
		if(bigBlackFieldRequests == 0)
		{
			StartCoroutine(tween.use.alpha(cameraScript.Instance.splashBg,0,0.6f,0.2f,true));
		}
		bigBlackFieldRequests ++;
	}
	/// <summary>
	/// Same counting as the other overload, but the first request fades to alpha val; a val passed
	/// while the overlay is already up has no effect.
	/// </summary>
	public void AddBigBlackField(float val)
	{
		if(bigBlackFieldRequests == 0)
		{
			StartCoroutine(tween.use.alpha(cameraScript.Instance.splashBg,0,val,0.2f,true));
		}
		bigBlackFieldRequests ++;
	}
	/// <summary>
	/// Tweens dungeonShadow from shadowColor_current toward col over 0.5 s with linear easing in
	/// EaseWithReturn mode.
	/// </summary>
	public void BlinkDungeonShadow(Color col)
	{
		
		Tween.ChangeColor<tk2dBaseSprite>(dungeonShadow.gameObject,shadowColor_current,col,.5f,null,
			EasingType.Linear,Easing.EaseWithReturn,false,0f);
	}
	/// <summary>
	/// Activates the attribute menu before calling its INI, so INI runs on an active object.
	/// </summary>
	private void OpenGameAtributeMenu()
	{
		Menu_AtributesInGameObj.SetActive(true);
		Menu_AtributesInGameObj.GetComponent<Menu_AtributesInGame>().INI();
	}
	/// <summary>
	/// The clamp keeps extra Deletes from driving the count below 0; every call that leaves it at 0
	/// fades splashBg out from its current alpha.
	/// </summary>
	public void DeleteBigBlackField()
	{
		bigBlackFieldRequests--;
		bigBlackFieldRequests = Mathf.Clamp(bigBlackFieldRequests,0,999);
		if(bigBlackFieldRequests <= 0)
		{
			StartCoroutine(tween.use.alpha(cameraScript.Instance.splashBg,cameraScript.Instance.splashBg.color.a,0,0.2f,false));
		}
	}
	/// <summary>
	/// Same counting as AddBigBlackField, but for blackField_dungeon: the first request fades alpha
	/// 0 to 0.7 over 0.1 s.
	/// </summary>
	public void AddBlackField()
	{
		if(blackFieldRequests == 0)
		{
			StartCoroutine(tween.use.alpha(blackField_dungeon,0,0.7f,0.1f,true));
		}
		blackFieldRequests ++;
	}
	/// <summary>
	/// Decrements with the same 0..999 clamp and fades blackField_dungeon from 0.7 to 0 whenever
	/// the count ends at 0.
	/// </summary>
	public void DeleteBlackField()
	{
		blackFieldRequests--;
		blackFieldRequests = Mathf.Clamp(blackFieldRequests,0,999);
		if(blackFieldRequests <= 0)
		{
			StartCoroutine(tween.use.alpha(blackField_dungeon,0.7f,0,0.1f,false));
		}
	}

	private void Awake () 
	{
		Instance = this;
		// All four handlers are attached here, so updateValsEventWrapper has subscribers from
		// Awake onward.
		updateValsEvent += new updateValsDelegate(updateHP);
		updateValsEvent += new updateValsDelegate(updateAt);
		updateValsEvent += new updateValsDelegate(updateMHP);
		updateValsEvent += new updateValsDelegate(updateMAt);
		// These listeners are added once in Awake and are not removed in OnDisable.
		Messenger.AddListener("menu_moveNextLevel",menu_moveNextLevel);
		Messenger.AddListener<Vector3>("showCoinChange",showCoinChange);
		Messenger.AddListener<Vector3>("healthBlastEffect",healthBlastEffect);
		Messenger.AddListener<Vector3>("swordBlastEffect",swordBlastEffect);
		Messenger.AddListener<Vector3>("endBlueFlow",endBlueFlow);
		Messenger.AddListener<Vector3>("endCoinSparcles",endCoinSparcles);
		Messenger.AddListener<Vector3>("efx_shieldAddedEffect",efx_shieldAddedEffect);
	}

	private void OnEnable()
	{
		Messenger.AddListener("press_optionsInGame",press_optionsInGame);
		Messenger.AddListener("OpenGameAtributeMenu",OpenGameAtributeMenu);
		Messenger.AddListener("GetInfoAboutDungeonTrait",GetInfoAboutDungeonTrait);
		// Hides the attribute menu each time the HUD is enabled.
		Menu_AtributesInGameObj.SetActiveRecursively(false);

		// The progress bar's end icon is a chest for an already cleared dungeon and a crown
		// otherwise.
		if(globalVals.dInfo.cleared == true)
		{
			progressBar_indicator.SetSprite("progressBar_chest");
		}
		else
		{
			progressBar_indicator.SetSprite("progressBar_Crown");
		}
		
	}
	/// <summary>
	/// Menu IDs waiting for showQueuedMenu, shown in enqueue order.
	/// </summary>
	public Queue<string> menuQueue = new Queue<string>();
	/// <summary>
	/// IDs that keep showQueuedIndicator looping while any remain.
	/// </summary>
	public Queue<string> indicatorsQueue = new Queue<string>();
	/// <summary>
	/// showVal objects made by createMenu_showValue and taken one at a time by showMenu_indicator.
	/// </summary>
	public Queue<GameObject> indicatorQueue = new Queue<GameObject>();
	/// <summary>
	/// Sound keys picked at random by manaStruct.UpdateMana, one from each array per call.
	/// </summary>
	private string[] manaBottles = new string[2]{"flaskOpen_0","flaskOpen_1"};
	private string[] manaBottlesFlow = new string[2]{"flaskShake_0","flaskShake_1"};

	/// <summary>
	/// Holds the mana label; manaBar stores it by value, and its txt_mana is only set once Start
	/// builds it.
	/// </summary>
	public struct manaStruct
	{
		public const float width = 389;
		public guiController gC;
		public tk2dTextMesh txt_mana;
		public manaStruct(guiController gC)
		{
			this.gC = gC;
			// Finds the mana label by scene path, so that object must exist when Start runs.
			this.txt_mana = GameObject.Find("game/!gui/hero/val_mana").GetComponent<tk2dTextMesh>();
		}
		public void RenderManaBar()
		{
			Tween.Scale<GameObject>(this.txt_mana.gameObject,1,1.1f,0.3f,null,
				EasingType.Sine,Easing.EaseWithReturn);
		}
		/// <summary>
		/// Plays one random open sound and one random shake sound, then shows gameController's
		/// current mana.
		/// </summary>
		public void UpdateMana()
		{
			soundManager.playSound(res.music[guiController.Instance.manaBottles[UnityEngine.Random.Range(0,guiController.Instance.manaBottles.Length)]],1,1,false);
			soundManager.playSound(res.music[guiController.Instance.manaBottlesFlow[UnityEngine.Random.Range(0,guiController.Instance.manaBottlesFlow.Length)]],1,1,false);
			var val = gameController.Instance.gVals.mana;
			this.txt_mana.text = val.ToString();
			this.txt_mana.Commit();
		}
	}

	public manaStruct manaBar;

	public simpleButton levelDoorBtn;
	public tk2dClippedSprite coinFlowSprite;
	public tk2dSprite chestSprite;
	private void Start () 
	{
		blackField_dungeon.gameObject.SetActive(false);
		gui_obj.SetActiveRecursively(true);
		// manaBar is built here, so calling manaBar.UpdateMana before Start would reach a null
		// txt_mana.
		manaBar = new manaStruct(this);
		// Replaces any gates reference set in the Inspector with a scene lookup.
		gates = GameObject.Find("!gui/gates");
		shadowColor_current =shadowColor_black;

		//close dungeon trait handlers
		dungeonTraitNum.gameObject.SetActive(false);
		dungeonTraitPic.gameObject.SetActive(false);
	}
	public bool chestBlinkOff;
	public void initAction_crossFinger(GameObject target)
	{
		// Runs popUp_fade on gameState's coroutine host with the target's poolHandler.ReturnToPool
		// as completion action, so the target must carry a poolHandler.
		gameState.Instance.StartCoroutine(target.animation.Play("popUp_fade",
target.GetComponent<poolHandler>().ReturnToPool));
		target.name = "crossFinger";
	}
	public void deactivate_crossFinger(GameObject target)
	{
		print(target);
	}
	public void updateValsEventWrapper(int val, TYPEOFVAL tVal)
	{
		// Each handler compares tVal with its own type and returns unless they match.
		updateValsEvent(val,tVal);
	}
	private void updateHP(int val, TYPEOFVAL tVal)
	{
		if(tVal != TYPEOFVAL.hp)return;
	}
	private void updateAt(int val, TYPEOFVAL tVal)
	{
		if(tVal != TYPEOFVAL.at)return;
	}
	private void updateMHP(int val, TYPEOFVAL tVal)
	{
		if(tVal != TYPEOFVAL.monsterHP)return;
	}
	private void updateMAt(int val, TYPEOFVAL tVal)
	{
		if(tVal != TYPEOFVAL.monsterAT)return;
	}
	public enum TYPEOFVAL{none,gold,actionPoints,hp,at,monsterHP,monsterAT,dungeonLevel,adrenalin,mana,energy}
	public void ini(Action act)
	{
		// Starts coIni on this behaviour, so its GameObject must be active.
		StartCoroutine(coIni(act));
	}
	/// <summary>
	/// Shows the GUI, then waits 0.1 s before hiding the attribute menu and running act; a null act
	/// is skipped.
	/// </summary>
	IEnumerator coIni(Action act)
	{
		gui_obj.SetActiveRecursively(true);
		yield return new WaitForSeconds(.1f);
		Menu_AtributesInGameObj.SetActiveRecursively(false);
		if(act !=null)
		{
			act();
		}
		chooseTargetTip.gameObject.SetActive(false);
	}
	public GameObject chooseTargetTip;
	
	/// <summary>
	/// Only gold and dungeonLevel have a target here; actionPoints and every other type leave
	/// txtMesh null and return with nothing changed. maxChars is set to the digit count, e.g. 1500
	/// gives 4, so the mesh holds the whole number.
	/// </summary>
	public void GUI_updateGameValues(TYPEOFVAL type, int val)
	{
		tk2dTextMesh txtMesh = null;
		switch(type)
		{
			case TYPEOFVAL.gold:
				txtMesh = txt_goldAmount;
				break;
			case TYPEOFVAL.actionPoints:
				txtMesh = null;
				break;
			case TYPEOFVAL.dungeonLevel:
				txtMesh = txt_dungeon_number;
				break;
		}
		if(txtMesh == null) return;
		txtMesh.text = val.ToString();
		txtMesh.maxChars = val.ToString().Length;
		txtMesh.Commit();
	}
	/// <summary>
	/// Unlike the int overload, actionPoints writes to txt_actionPoints here; adrenalin, mana,
	/// energy and unlisted types change nothing.
	/// </summary>
	public void GUI_updateGameValues(TYPEOFVAL type, string val)
	{
		tk2dTextMesh txtMesh = null;
		switch(type)
		{
			case TYPEOFVAL.gold:
				txtMesh = txt_goldAmount;
				break;
			case TYPEOFVAL.actionPoints:
				txtMesh = txt_actionPoints;
				break;
			case TYPEOFVAL.dungeonLevel:
				txtMesh = txt_dungeon_number;
				break;
			case TYPEOFVAL.adrenalin:
				break;
			case TYPEOFVAL.mana:
				break;
			case TYPEOFVAL.energy:
				break;
		}
		if(txtMesh == null) return;
		txtMesh.text = val;
		txtMesh.maxChars = val.Length;
		txtMesh.Commit();
	}
	/// <summary>
	/// Each call starts a showQueuedMenu coroutine; if one is already draining the queue, the new one
	/// exits at once and the queue keeps their order.
	/// </summary>
	public void AddMenuToQueue(string menuID)//gamestate handler
	{
		menuQueue.Enqueue(menuID);
		StartCoroutine(showQueuedMenu());
	}
	public void AddIndicatorToQueue(string indicatorID, int toVal, resIndicator.TYPE _type)
	{
		indicatorsQueue.Enqueue(indicatorID);
		StartCoroutine(showQueuedIndicator(toVal, _type));
	}

	private bool showingIndicator;
	public resIndicator rIndicator;
	/// <summary>
	/// The showingIndicator guard lets one loop run at a time. It yields each frame while
	/// indicatorsQueue has entries and spawns a resIndicator at (-290, 860, -12) only when
	/// rIndicator is null, using the toVal and _type of the call that started the loop.
	/// </summary>
	public IEnumerator showQueuedIndicator(int toVal, resIndicator.TYPE _type)
	{
		
		if(showingIndicator) yield break;
		showingIndicator = true;
		while (indicatorsQueue.Count > 0)
		{
			if(rIndicator == null)
			{
				yield return 0;
				GameObject o = res.pools["resIndicator"].Spawn(new Vector3(-290, 860, -12),Quaternion.identity);
				rIndicator = o.GetComponent<resIndicator>();
				rIndicator.updateVals(toVal,false, _type);
			}
			yield return 0;
		}
		showingIndicator = false;
	}

	public IEnumerator showQueuedMenu()//gamestate handler
	{
		// A call made while another loop is draining exits here, leaving its ID in the queue for
		// the running loop.
		if(showingMenu) yield break;
		showingMenu = true;
		GameObject obj = null;
		while (menuQueue.Count > 0)
		{
			// While extraQueueMenus has entries this waits one frame before dequeuing.
			if (extraQueueMenus.Count != 0)
                yield return 0;
			string tempName = menuQueue.Dequeue();
			// Prefabs registered in res.menus win; any other ID loads from the Resources path
			// menus/<ID>.
			if(res.menus.ContainsKey(tempName))
			{
				obj = Instantiate(res.menus[tempName],new Vector3(0,0,99999),Quaternion.identity) as GameObject;
			}
			else
			{
			 obj = Instantiate((GameObject)Resources.Load("menus/" + tempName),new Vector3(0,0,99999),Quaternion.identity) as GameObject;
			}
			// Waits until the menu object is destroyed, which Unity's overloaded null check
			// reports, so only then does the next queued menu open.
			while(obj != null)
			{
				yield return 0;
			}
			yield return 0;
		}
		showingMenu = false;
	}
	public Queue<bool> extraQueueMenus = new Queue<bool>();
	private bool showingMenu;
	//---------help building
	public void menu_moveNextLevel()//some how reference
	{
		// Moves to the next dungeon level only if the master key is held; otherwise it just logs.
		var hasMasterKey = gameController.Instance.hasMasterKey;
		if(!hasMasterKey)
		{
			print("No Key!");
			return;
		}
		gameController.Instance.nextDungeonLevel();
	}
	/// <summary>
	/// Creates and initialises a showVal menu without showing it; showMenu_indicator shows queued
	/// ones in order.
	/// </summary>
	public void createMenu_showValue(showVal.TYPEOF t, string txt)
	{
		var obj = Instantiate(res.gamePrefabs["showVal"],new Vector3(0,0,-99999),Quaternion.identity) as GameObject;
		obj.GetComponent<showVal>().INI(t,txt);
		indicatorQueue.Enqueue(obj);
	}
    public void showMenu_indicator()
    {
        // Dequeue throws on an empty indicatorQueue. Setting showingIndicator here also makes new
        // showQueuedIndicator calls exit at once until coShowIndicator finishes.
        var obj = indicatorQueue.Dequeue();
        showingIndicator = true;
        StartCoroutine(coShowIndicator(obj));
    }
    private IEnumerator coShowIndicator(GameObject obj)
    {
        // Waits for the object's base_show.coShow to complete before clearing the flag.
        yield return StartCoroutine(obj.GetComponent<base_show>().coShow());
        showingIndicator = false;
    }
	#region EFFECTS
	public void efx_shieldAddedEffect(Vector3 pos)
	{
		res.pools["efx_shieldAdded"].Spawn(pos,Quaternion.identity);
	}
	public void healthBlastEffect(Vector3 pos)
	{
		res.pools["efx_heartHeal"].Spawn(pos,Quaternion.identity);
		soundManager.playSound(res.music["heal"],0.7f,1,false);
	}
	public void swordBlastEffect(Vector3 pos)
	{
		res.pools["efx_swordBright"].Spawn(pos,Quaternion.identity);
	}
	public void endBlueFlow(Vector3 pos)
	{
		res.pools["efx_manaEnd"].Spawn(pos,Quaternion.identity);
	}
	public void endCoinSparcles(Vector3 pos)
	{
		res.pools["efx_coinClicked"].Spawn(pos,Quaternion.identity);
	}
	
	public void showCoinChange(Vector3 pos)
	{
		res.pools["efx_moneyCountPoints"].Spawn(pos,Quaternion.identity);
	}
	/// <summary>
	/// Spawn point of the coin-count effect shown by AddChestVal.
	/// </summary>
	public static Vector3 CHESTPOS = new Vector3(163.5f,928,-20);
	public void AddChestVal()
	{
		res.pools["efx_moneyCountPoints"].Spawn(CHESTPOS,Quaternion.identity);
		gameVals.Instance.chestAmount++;
		txt_chestsAmount.text = gameVals.Instance.chestAmount.ToString();
		StartCoroutine(tween.use.scaleBlink(txt_chestsAmount,1,1.4f,0.1f));
	}

	/// <summary>
	/// Waits timer seconds (0 by default) first. goldGrabbed gets the raw val, the global gold
	/// total gets val times BuffListener.GOLDRATE_DUNGEONTRAIT, e.g. val 10 at rate 2 adds 20, and
	/// cashGot grows only for positive val.
	/// </summary>
	public IEnumerator AddGold(int val,float timer = 0f)
	{
		yield return new WaitForSeconds(timer);
		gameVals.Instance.goldGrabbed += val;
		globalVals.gold_Amount += val*BuffListener.GOLDRATE_DUNGEONTRAIT;
		txt_goldAmount.text = globalVals.gold_Amount.ToString();
		StartCoroutine(tween.use.scaleBlink(txt_goldAmount,1,1.4f,0.1f));
		if (val >0)
		gameVals.Instance.cashGot += val;
	}
	#endregion
	/// <summary>
	/// Blocks clicks and dims the screen while a localized shop caption fades in over 0.1 s, stays
	/// until 1.1 s and fades out over 0.4 s; after about 1.5 s it returns the text to its pool,
	/// releases both holds and queues menu_buyLoot.
	/// </summary>
	public IEnumerator shopOpen()//drops handler
	{
		// Each entry added here is removed by the Dequeue at the end.
		gameController.Instance.dissalowClick.Enqueue(true);
		Instance.AddBigBlackField();
		var o = res.pools["textObject"].Spawn(new Vector3(320,520,-65),Quaternion.identity);
		var txt = o.GetComponent<tk2dTextMesh>();
		txt.text = res.localization["ingameinfo"]["shop"];
		txt.scale = new Vector3(0.5f,0.5f,0.5f);
		txt.maxChars = txt.text.Length;
		txt.Commit();
		StartCoroutine(tween.use.alphaT(txt,0,1,0.1f,true));
		yield return new WaitForSeconds(1.1f);
		StartCoroutine(tween.use.alphaT(txt,1,0,0.4f,true));
		yield return new WaitForSeconds(0.41f);
		res.pools["textObject"].Unspawn(o);
		gameController.Instance.dissalowClick.Dequeue();
		Instance.DeleteBigBlackField();
		AddMenuToQueue("menu_buyLoot");
		yield return 0;
	}
	public void UpdateLevelProgressBar(int curLevel)
	{
		var step = 0f;
		var val = 0f;
		// Progress is curLevel over (keys_amount + 1) * dungeonFloors, e.g. level 3 with 1 key and
		// 5 floors gives 3/10 = 0.3 and a bar 42 of 140 units wide; holding every key forces a
		// full bar.
		step = Convert.ToSingle(curLevel)/Convert.ToSingle((globalVals.dInfo.keys_amount+1)*globalVals.dInfo.dungeonFloors);
		if(globalVals.dInfo.keys_amount == globalVals.dInfo.keys_amountMax)
		{
			step = 1;
		}
		val = 140*step;
		Tween.ChangeColor<tk2dBaseSprite>(levelProgressBar.gameObject,new Color(0,0,0,1),new Color(0.25f,0.5f,0.14f,1),0.4f,null,
			EasingType.Quintic,Easing.EaseWithReturn,false,0f);

		// Tweens the bar width horizontally from its current dimensions.x to val over 0.2 s.
		Tween.Fill<tk2dTiledSprite>(levelProgressBar.gameObject,levelProgressBar.dimensions.x,val,0.2f,null,
			EasingType.Sine,Easing.EaseOut,TWEENSIDE.HOR);
	}

	
	/// <summary>
	/// t rises by 0.5/timer per second, so each half lasts timer seconds. Lerp weights stay at most
	/// 0.5 in the first half and 0.5 to 1 in the second, so the colour goes from col0 to the
	/// midpoint of col0 and col1 and back, e.g. black and white peak at mid-grey. Loops unless
	/// oneShot; chestBlinkOff ends it, resets itself and leaves the sprite opaque black.
	/// </summary>
	private IEnumerator colorBlinkChest(tk2dBaseSprite spr,Color col0,Color col1,float timer, bool oneShot)
	{
		var t = 0f;
		// Stops coroutines on this behaviour that were started by the name colorBlink.
		StopCoroutine("colorBlink");
		while(true)
		{
			if(chestBlinkOff)break;
			if(t < 0.5f)
			{
				t += Time.deltaTime*(0.5f/timer);
				spr.color = Color.Lerp(col0,col1,t);
			}
			else if(t>0.5f && t < 1f)
			{
				t += Time.deltaTime*(0.5f/timer);
				spr.color = Color.Lerp(col1,col0,t);
			}
			else if(t >= 1f)
			{
				if(!oneShot){
					t = 0;
				}
				else
				{
					break;	
				}
				
			}
			yield return true;
		}
		chestBlinkOff = false;
		spr.color = new Color(0,0,0,1);
	}
    
	public void DungeonTrait_timeHandler(int val)
	{
		// Pulses the trait counter to 1.15 scale over 0.25 s and sets its text to val.
		Tween.Scale<tk2dTextMesh>(dungeonTraitNum.gameObject,1,1.15f,0.25f,null,
			EasingType.Sine,Easing.EaseWithReturn);
		dungeonTraitNum.text = val.ToString();
	}
}
