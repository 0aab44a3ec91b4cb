/*
 * Main-menu scene controller: Awake registers Instance and starts on the main menu, OnEnable and
 * OnDisable pair four Messenger listeners, and the shop and hero-menu handlers fade a black field
 * in before loading another scene.
 */
using UnityEngine;

public class menuState : MonoBehaviour 
{

	public static menuState Instance;
	public tk2dBaseSprite blackField;

	public GameObject ref_mainMenu;
	public GameObject ref_heroMenu;
	public GameObject currentMenu;

	private void Awake()
	{
		Instance = this;
		currentMenu = ref_mainMenu;
	}
	// Use this for initialization
	void Start () 
	{
		
	}
	private void OnEnable()
	{
		// Adding here and removing in OnDisable keeps these handlers off the Messenger while this
		// object is inactive.
		Messenger.AddListener("mm_startGameEvent",startGameEvent);
		Messenger.AddListener("mm_openHeroMenu",openHeroMenuEvent);
		Messenger.AddListener("mm_openMainMenu",openMainMenuEvent);
		Messenger.AddListener("press_Shop",press_Shop);
	}
	private void OnDisable()
	{
		Messenger.RemoveListener("mm_startGameEvent",startGameEvent);
		Messenger.RemoveListener("mm_openHeroMenu",openHeroMenuEvent);
		Messenger.RemoveListener("mm_openMainMenu",openMainMenuEvent);
		Messenger.RemoveListener("press_Shop",press_Shop);
	}

	public void startGameEvent()
	{	
	}
	public void coStartEvent()
	{
	}
	public void press_Shop()
	{
		blackField.gameObject.SetActive(true);
		// The shop scene loads only in the tween's completion callback after 0.1 s, so the switch
		// happens under a fully opaque black field.
		Tween.ChangeAlpha<tk2dBaseSprite>(blackField.gameObject,0,1,0.1f,openShopHandler,
			EasingType.Linear,null);
	}
	private void openShopHandler()
	{
		Application.LoadLevel("shop");
	}
	
	public void openHeroMenuEvent()
	{
		blackField.gameObject.SetActive(true);
		// Same fade-then-load order as press_Shop, ending in the chooseHero scene.
		Tween.ChangeAlpha<tk2dBaseSprite>(blackField.gameObject,0,1,0.1f,openHeroMenuEventEnd,
			EasingType.Linear,null);
	}
	private void openHeroMenuEventEnd()
	{
		Application.LoadLevel("chooseHero");
	}
	public void openMainMenuEvent()
	{
	}
	public void openMainMenuEventEnd()
	{
	}
}
