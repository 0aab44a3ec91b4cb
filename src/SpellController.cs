/*
 * Handles spell scrolls and target picking during play. It registers as the static Instance on
 * enable and listens for messages that show or hide the info scroll and that cast a card. Casting
 * spawns a card object, blocks taps, broadcasts "cardListener" with the card and, when listened
 * for, "Perform_Magic", then reopens taps. ChooseEnemy and UnChooseEnemy toggle choosingTarget,
 * the target tip, the camera darkening and the positions of the current floor's monsters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellController : MonoBehaviour
{
	public static SpellController Instance;
	
	public static List<string> _ActiveDebuffs = new List<string>();
	
	void OnEnable()
	{
		Instance = this;
		
		Messenger.AddListener<deck_cardInfo, button_spell>("menuScrollSpell_showInfo", menuScrollSpell_showInfo);

		Messenger.AddListener("menuScrollSpell_hideInfo", menuScrollSpell_hideInfo);
		
		Messenger.AddListener<deck_cardInfo, Scroll_spell>("menuScrollSpell_cast", menuScrollSpell_cast);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener<deck_cardInfo, Scroll_spell>("menuScrollSpell_cast", menuScrollSpell_cast);
		Messenger.RemoveListener<deck_cardInfo, button_spell>("menuScrollSpell_showInfo", menuScrollSpell_showInfo);
		Messenger.RemoveListener("menuScrollSpell_hideInfo", menuScrollSpell_hideInfo);
	}
    
    public List<button_spell> spellBtns = new List<button_spell>();
    
    [SerializeField]	Vector3 InfoScroll_start;
	[SerializeField]	Vector3 InfoScroll_end;

	public MENUSCROLLSPELLS_DELEGATE use_scrollEvent = delegate {};
	
	[SerializeField]	protected Transform scroll_informer;
	[SerializeField]	protected textHandler scroll_informerName;
	[SerializeField]	protected tk2dTextMesh scroll_informerDescription;
	[SerializeField]	protected tk2dTextMesh scroll_informerTime;
	
	[SerializeField]		LayerMask mask;
	
	bool pressHolder = false;
	
	public bool isSpellCasting;
	public bool choosingTarget;
	public bool spellClicked;
	
	
	void Update()
	{
		checkPress();
	}
	
	/// <summary>
	/// Taps are ignored while notAllowedToTapGlobal is set. A tap on a button_spell sets
	/// pressHolder for 0.15 s through Invoke; during that window, any tap that hits a collider
	/// returns early.
	/// </summary>
	void checkPress()
	{
		if (Input.GetMouseButtonDown(0) && !globalVals.notAllowedToTapGlobal)
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				if (pressHolder)
				{
					return;
				}
				
				button_spell btn = hit.collider.GetComponent<button_spell>();

				if (btn)
				{
					pressHolder = true;
					
					Invoke("UnHoldPress", 0.15f);
					
				}
			}
		}
	}
	
	void UnHoldPress()
	{
		pressHolder = false;
	}
	
	void menuScrollSpell_cast(deck_cardInfo card, Scroll_spell spell)
	{
		isSpellCasting = true;
		StartCoroutine(CastSpell(card, spell));
	}
	
	/// <summary>
	/// Taps stay blocked from the start until after the broadcasts, about 0.7 s, and isSpellCasting
	/// stays true for 0.2 s longer than that.
	/// </summary>
	IEnumerator CastSpell(deck_cardInfo card, Scroll_spell spellBtn)
	{
		globalVals.notAllowedToTapGlobal = true;
		
		GameObject o = Instantiate(res.gamePrefabs["deck_card"],new Vector3(320,75,25), Quaternion.identity) as GameObject;
		// Spell-bar casts come without a scroll.
		if (spellBtn != null) spellBtn.end();
		o.GetComponent<SpellCard>().INI(card, 2, true);
		
		yield return new WaitForSeconds(0.7f);
		
		// Only Spell cards spawn the distraction effect, and o is reassigned to it.
		if (card.type == deck_cardInfo.TYPE.Spell)
		{
			o = res.pools["efx_card_distraction"].Spawn(new Vector3(320,290,-2), Quaternion.identity);
		}
		
		Messenger.Broadcast("cardListener", card);
		// Perform_Magic is broadcast only when Messenger's eventTable holds an entry for it.
		if (Messenger.eventTable.ContainsKey("Perform_Magic")) Messenger.Broadcast("Perform_Magic");
		
		globalVals.notAllowedToTapGlobal = false;
		
		yield return new WaitForSeconds(0.2f);
		
		isSpellCasting = false;
	}
	
    void menuScrollSpell_showInfo(deck_cardInfo card, button_spell btn)
    {
        scroll_informerName.SetText(card.cardName);
		scroll_informerDescription.text = card.description;
		scroll_informerDescription.maxChars = card.description.Length;
		scroll_informerDescription.Commit();
		
		// The first spell button slides the info scroll between the serialized start and end
		// points. Any other button uses the same path moved 160 units left, so an end x of 400
		// becomes 240.
		if (btn == spellBtns[0])	Tween.MoveLerp(scroll_informer, InfoScroll_start,InfoScroll_end, 0.15f, null, EasingType.Sine, Easing.EaseOut, false);
		else						Tween.MoveLerp(scroll_informer, InfoScroll_start - new Vector3(160,0,0), InfoScroll_end - new Vector3(160,0,0), 0.15f, null, EasingType.Sine, Easing.EaseOut, false);
		
		soundManager.playSound(res.music["paper"], 0.5f, 1, false);
    }
	
	void menuScrollSpell_hideInfo()
	{
		// Takes the scroll out of Tween.transfromVals, then drops it 300 units down from its
		// current position.
		if (Tween.transfromVals.Contains(scroll_informer))
			Tween.transfromVals.Remove(scroll_informer);
		
		Tween.MoveLerp(scroll_informer, scroll_informer.localPosition, scroll_informer.localPosition - new Vector3(0,300,0), 0.25f, null, EasingType.Sine, Easing.EaseIn, false);
	}
	
	public void ChooseEnemy()
	{
		if (choosingTarget)
			return;
		
		choosingTarget = true;
		
		Tween.ChangeAlpha<tk2dTextMesh>(guiController.Instance.chooseTargetTip, 0,1, 0.15f, null, EasingType.Sine, Easing.EaseOut);
		
		cameraScript.Instance.AddBlack(0.4f, 0.2f, 0);
		
		// Each monster on the current floor moves 99 units along negative z; Unchoose later puts
		// it back at its startPos.
		foreach(monsterPrefab p in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
			p.gameObject.transform.position -= new Vector3(0,0,99);
	}
	
	public void UnChooseEnemy(Scroll_spell scr = null)
	{
		if (!choosingTarget)
			return;
		
		if (scr != null)
			scr.blockSpell = false;
		
		Tween.ChangeAlpha<tk2dTextMesh>(guiController.Instance.chooseTargetTip, guiController.Instance.chooseTargetTip.GetComponent<tk2dTextMesh>().color.a, 0, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		
		cameraScript.Instance.RemoveBlack(0.4f, 0.1f, 25);
		
		// choosingTarget stays true until Unchoose runs 0.1 s later, so a ChooseEnemy call in that
		// window returns without effect.
		Invoke("Unchoose", 0.1f);
		
	}
	
	void Unchoose()
	{
		foreach(monsterPrefab p in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
			p.gameObject.transform.position = p.startPos;
		
		choosingTarget = false;
		
	}
}
