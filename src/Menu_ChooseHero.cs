/*
 * Runs a hero-selection screen. It shows one hero from res.heroes at a time, lets the player cycle
 * through them with buttons or a horizontal drag, and enables the choose button only when the
 * hero's barrier allows it. Awake subscribes handlers to Messenger events and hides the submenus.
 * Start then loads the hero stored in globalVals and animates the splash and the bar into view.
 * Every change of heroID goes through INI_HERO, which refreshes the card and then runs
 * CheckForAvailablity. Choosing an available hero fades the splash in, then stores that hero in
 * globalVals and loads the "game" scene.
 */
using UnityEngine;
using System.Collections;

public class Menu_ChooseHero : MonoBehaviour {
	
	/// <summary>
	/// Awake sets this to the instance that awoke most recently.
	/// </summary>
	public static Menu_ChooseHero Instance;
	public ButtonListener btn_skills;
	public ParticleSystem obj_effect;
	
	[SerializeField]
	GameObject skillMenu;
	[SerializeField]
	GameObject atributesMenu;
	[SerializeField]
	GameObject lockInfo;
	[SerializeField]
	tk2dTextMesh tMesh_lockInfo;
	
	[SerializeField]
	Transform bar_gui;	
	[SerializeField]
	tk2dTextMesh leib_heroName;
	[SerializeField]
	tk2dSprite heroSprite;
	[SerializeField]
	tk2dSprite shadowSprite;
	
	[SerializeField]
	basic_button button_artifact;
	[SerializeField]
	ButtonListener button_choose;
	
	public int heroID;
	[SerializeField]
	GameObject bg_splash;
	
	public heroValues _heroData;
	private Vector3 p;
	/// <summary>
	/// Set on a press and cleared after one hero change, so one held drag steps through only one
	/// hero.
	/// </summary>
	private bool allowHeroSwipe;
	/// <summary>
	/// Cleared when either submenu opens, and nothing here sets it back to true.
	/// </summary>
	public bool globalAllowHeroSwipe = true;
	
	void Awake () {
		Instance = this;
		// The splash starts opaque black, and Start fades it out.
		bg_splash.GetComponent<tk2dBaseSprite>().color 	= new Color(0f,0f,0f,1);
		obj_effect.Play(true);
		skillMenu.SetActiveRecursively(false);
		atributesMenu.SetActiveRecursively(false);
		lockInfo.SetActive(false);
	
		Messenger.AddListener("chooseHero_left",	new Callback(chooseHero_left));
		Messenger.AddListener("chooseHero_right",	new Callback(chooseHero_right));
		Messenger.AddListener("showHeroClassInfo",	new Callback(showHeroClassInfo));
		Messenger.AddListener("showHeroAtributesInfo",	new Callback(showHeroAtributesInfo));
		Messenger.AddListener("ChooseHero",			new Callback(selectHero));
		Messenger.AddListener("upgrageHero_perks",	new Callback(upgrageHero_perks));
		gameState.Instance.gameStateType = GAMESTATE_ENUM.chooseHero;
	}
	void OnEnable() {
	}
	void OnDisable () {
		
		globalVals.heroData.passiveHeroPerks.Clear();
		
		Messenger.RemoveListener("chooseHero_left",		new Callback(chooseHero_left));
		Messenger.RemoveListener("chooseHero_right",	new Callback(chooseHero_right));
		Messenger.RemoveListener("showHeroClassInfo",	new Callback(showHeroClassInfo));
		Messenger.RemoveListener("showHeroAtributesInfo",	new Callback(showHeroAtributesInfo));
		Messenger.RemoveListener("ChooseHero",			new Callback(selectHero));
		Messenger.RemoveListener("upgrageHero_perks",	new Callback(upgrageHero_perks));
	}
	void upgrageHero_perks() {
		Instantiate((GameObject)Resources.Load("prefabs/notify_upgradePerks"), new Vector3(320f, 480f, 14), Quaternion.identity);
	}
	
	IEnumerator Start () {		
		INI ();
		Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash, 1f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.2f);
		Tween.MoveLerp(bar_gui, bar_gui.transform.localPosition, new Vector3 (0f, 0f, -7.0f), 0.3f, null, EasingType.Sine, Easing.EaseOut, false);
	}
	
	public void INI() {		
		lockInfo.gameObject.SetActiveRecursively(false);
		// heroID is used as a key into res.heroes, and the wrapping in chooseHero_left and
		// chooseHero_right treats the keys as 0 to Count-1.
		heroID=globalVals.heroData.HEROID;
		INI_HERO(false);
	}
	
	void chooseHero_left () {
		
		// Wraps around: with 5 heroes, stepping left from 0 gives 4.
		heroID--;
		if(heroID<0) {
			heroID = res.heroes.Keys.Count-1;
		}
		INI_HERO();
	}
	
	void chooseHero_right () {
		
		heroID++;
		if(heroID>res.heroes.Keys.Count-1) {
			heroID = 0;
		}
		INI_HERO();
	}
	
	/// <summary>
	/// With changeInfo false, as on the first load, the sprites and name are set at once; with
	/// true, changeHeroInfo animates them.
	/// </summary>
	void INI_HERO(bool changeInfo=true) {
		heroValues o = res.heroes[heroID];
		_heroData = o;
		
		if(changeInfo) {
			StartCoroutine(changeHeroInfo(o));
		} else {
			heroSprite.SetSprite(o.hCardIconID);
			shadowSprite.SetSprite(o.heroShadowID);
			leib_heroName.text = o.hName;
			leib_heroName.maxChars = leib_heroName.text.Length;
			leib_heroName.Commit ();
		}
		
		CheckForAvailablity(o);
	}
	
	/// <summary>
	/// The skills button is reset to its unlocked state first, because the hero shown before may
	/// have locked it. A barrier of "none" or a passed world level sets isCharacterAvailableToPlay
	/// on the shared heroValues, so the hero stays unlocked from then on.
	/// </summary>
	void CheckForAvailablity(heroValues h) {
		
		string barrier = h.barrier;
		btn_skills.gameObject.collider.enabled = true;
		btn_skills.selfRender.selfSprite.SetSprite("a_5");
		
		// если герой имеет доступ
		if(h.isCharacterAvailableToPlay) {
			button_choose.inactive = false;				
			lockInfo.gameObject.SetActiveRecursively(false);
			return;
		}
		
		// если не указан барьер
		if(barrier=="none") {
			h.isCharacterAvailableToPlay = true;
			button_choose.inactive = false;				
			lockInfo.gameObject.SetActiveRecursively(false);			
			return;
		}
		
		if(barrier.Contains("worldLevel")) {
			// The text after the first underscore is the dungeon index. For "worldLevel_3" it is
			// 3, so the hero stays locked while dungeon_current is 2 and unlocks at 3 or more.
			int localWorldId = System.Convert.ToInt32(barrier.Split(new char[]{'_'})[1]);
			if(localWorldId>globalVals.dungeon_current) {
				button_choose.inactive = true;
				lockInfo.gameObject.SetActiveRecursively(true);
				
				// Fills the localized template's colour markers and the required dungeon's name.
				string text_free 		= res.localization["Tavern"]["closedHeroDescription"];
				string updatedText_free = text_free.Replace("#green", res.color_greenID);
				updatedText_free 		= updatedText_free.Replace("#value", res.dungeonInfos[localWorldId].name);
				updatedText_free 		= updatedText_free.Replace("#white", res.color_whiteID);
				
				// Starting at alpha 0 lets the tween below fade the lock text in.
				tMesh_lockInfo.color = new Color (1f, 1f, 1f, 0f);
				tMesh_lockInfo.text = updatedText_free;
				tMesh_lockInfo.maxChars = updatedText_free.Length;
				tMesh_lockInfo.Commit();
					
				btn_skills.gameObject.collider.enabled = false;
				btn_skills.selfRender.selfSprite.SetSprite("icon_lock");
				
				Tween.ChangeAlpha<tk2dTextMesh>(			
					tMesh_lockInfo.gameObject, 
					0f, 1f, 0.3f, 
					null,
					EasingType.Sine, Easing.EaseOut);
				
			} else {
				h.isCharacterAvailableToPlay = true;
				button_choose.inactive = false;				
				lockInfo.gameObject.SetActiveRecursively(false);
				return;
			}
		}
	}
	
	/// <summary>
	/// The sprite swaps at once with a colour flash. The name fades out over 0.15 s, is replaced
	/// after the wait, and fades back in.
	/// </summary>
	IEnumerator changeHeroInfo (heroValues h) {		
		heroSprite.SetSprite(h.hCardIconID);
		Tween.ChangeColor<tk2dBaseSprite>(heroSprite.gameObject, new Color (0f,0f,0f), new Color (0.7058824f,0.6666667f,0.4705882f), 0.2f, null, EasingType.Quartic, Easing.EaseWithReturn, true, 0f);
		shadowSprite.SetSprite (h.heroShadowID);
		Tween.ChangeAlpha<tk2dTextMesh>(leib_heroName.gameObject, 1f, 0f, 0.15f, null, EasingType.Linear, Easing.EaseIn);
		yield return new WaitForSeconds(0.15f);
		leib_heroName.text = h.hName;
		leib_heroName.maxChars = leib_heroName.text.Length;
		Tween.ChangeAlpha<tk2dTextMesh>(leib_heroName.gameObject, 0f, 1f, 0.15f, null, EasingType.Linear, Easing.EaseOut);
	}
	
	void showHeroClassInfo() {
		globalAllowHeroSwipe = false;		
		obj_effect.Stop(true);
		obj_effect.gameObject.SetActive(false);
		skillMenu.SetActiveRecursively(true);
	}
	void showHeroAtributesInfo() {	
		globalAllowHeroSwipe = false;
		obj_effect.Stop(true);
		obj_effect.gameObject.SetActive(false);
		atributesMenu.SetActiveRecursively(true);
		atributesMenu.GetComponent<Menu_Atributes>().INI();
	}
	
	void selectHero () {
		
		// A locked hero ignores the choose event.
		if(!_heroData.isCharacterAvailableToPlay)
			return;
		
		bg_splash.SetActive(true);
		// ReturnMainMenu runs as the completion callback, once the splash is fully opaque.
		Tween.ChangeAlpha<tk2dBaseSprite>(bg_splash, 0f, 1f, 0.3f, ReturnMainMenu, EasingType.Sine, Easing.EaseIn);
	}
	
	void ReturnMainMenu() {
		// INI reads HEROID back from this value the next time the screen opens.
		globalVals.heroData = res.heroes[heroID];
		Application.LoadLevel("game");
	}								                  
	
	void Update () {
		if(globalAllowHeroSwipe) {
		    if(Input.GetMouseButtonDown(0)) {
				p = Input.mousePosition;
				allowHeroSwipe = true;
			}
		    if(Input.GetMouseButton(0)&&allowHeroSwipe) {
				// The drag is measured from the press point. More than 25 pixels to the left steps
				// left, and more than 25 to the right steps right.
				Vector3 d = Input.mousePosition - p;
				if(d.x<-25) {
					chooseHero_left();
					allowHeroSwipe = false;
		        }
		        else if(d.x>25) {
					chooseHero_right();
					allowHeroSwipe = false;
		        }
		    }
		}
	}
}
