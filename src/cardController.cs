/*
 * Drives the player's hand. Awake sorts every card id into normal cards (enabled and not Debuff)
 * and debuff cards. On "event_GameStart" five cards are dealt and slid into a row, and Update
 * turns taps on layer 10 into card selection. useCard plays the selected card and deals a
 * replacement, and the curse methods blank cards or place a curse on a board block. movingCardsOut
 * is true while a slide is running, and changeCardsToCursed waits for it to clear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class cardController :MonoBehaviour { 
	public static cardController Instance;

	public enum SIDE{
		player,
		enemy
	}
	public LayerMask mask;
	public deck_cardInfo cardInfo;
	public menu_cardDescription card_menu;
	public SIDE side = SIDE.player;
	public List<string> card_names = new List<string>();
	public List<string> cardDebuffs_names = new List<string>();

	public List<button_deckCard> deck_cards = new List<button_deckCard>();

	public button_deckCard selectedCard = null;

	private bool movingCardsOut = false;
	public bool AllowToTake = true;
	public string tempDebuffCardType = string.Empty;
	public button_deckCard tempSelectedCard;

	public Dictionary <string, Action> actionList = new Dictionary<string, Action> ();

	public void Awake () {
		Instance = this;

		foreach(string id in res.deck_cardInfos.Keys){
			if(res.deck_cardInfos[id].type != deck_cardInfo.TYPE.Debuff && res.deck_cardInfos[id].enabled){
				card_names.Add(id);
			}else if(res.deck_cardInfos[id].type == deck_cardInfo.TYPE.Debuff){
				cardDebuffs_names.Add(id);
			}

		}
	}

	// The hand is dealt as a run starts; a tap on a card of the hand takes it.
	void OnEnable () {
		Messenger.AddListener("event_GameStart", generateCards);
	}

	void OnDisable () {
		Messenger.RemoveListener("event_GameStart", generateCards);
	}

	void Update () {
		pressDeckCards();
	}

    public void generateCards()
    {
        string oldString = string.Empty;
        string newString = string.Empty;
        // The do-while only stops the same card being dealt twice in a row, not duplicates
        // elsewhere in the hand, and it needs at least two names in card_names to finish.
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(res.gamePrefabs["deck_card"], new Vector3(700, 54, 30), Quaternion.identity) as GameObject;
            button_deckCard c = go.GetComponent<button_deckCard>();
            deck_cards.Add(c);

            do
            {
                newString = card_names[UnityEngine.Random.Range(0, card_names.Count)];
            }
            while (newString == oldString);
            c.iniCard(res.deck_cardInfos[newString]);

            oldString = newString;
        }

        StartCoroutine(moveOutCards());
    }


    public IEnumerator moveOutCards()
    {
        movingCardsOut = true;
        yield return new WaitForSeconds(0.12f);
        // Slot i sits at x = 76 + 122·i, so five cards land at 76, 198, 320, 442 and 564, one
        // every 0.12 s.
        for (int i = 0; i < deck_cards.Count; i++)
        {
            

            GameObject go = deck_cards[i].gameObject;


            tween.use.StartCoroutine(tween.use.moveByTime(go.transform, new Vector3((76 + i * 122), 62, 30), 0.12f));
            yield return new WaitForSeconds(0.12f);
        }
        yield return new WaitForSeconds(0.1f);
        movingCardsOut = false;
    }

    /// <summary>
    /// The same slide as above, but only for the first amount cards.
    /// </summary>
    public IEnumerator moveOutCards(int amount)
    {
        movingCardsOut = true;
        yield return new WaitForSeconds(0.12f);
        for (int i = 0; i < amount; i++)
        {


            GameObject go = deck_cards[i].gameObject;


            tween.use.StartCoroutine(tween.use.moveByTime(go.transform, new Vector3((76 + i * 122), 62, 30), 0.12f));
            yield return new WaitForSeconds(0.12f);
        }
        yield return new WaitForSeconds(0.1f);
        movingCardsOut = false;
    }

    button_deckCard generateCard()
    {
        GameObject go = Instantiate(res.gamePrefabs["deck_card"], new Vector3(700, 62, 30), Quaternion.identity) as GameObject;
        button_deckCard c = go.GetComponent<button_deckCard>();
        c.iniCard(res.deck_cardInfos[card_names[UnityEngine.Random.Range(0, card_names.Count)]]);
        return c;
    }

    public SpellCard generateCardFromMob(string type)
    {
		// Debuff cards from a monster appear at 1.3× scale over a smoke puff and use the SpellCard
		// component.
		GameObject go = Instantiate(res.gamePrefabs["deck_card"], new Vector3(320, 480, -67), Quaternion.identity) as GameObject;
		go.transform.localScale = new Vector3 (1.3f,1.3f,1.3f);
		res.pools["efx_blackSmoke"].Spawn(new Vector3 (320, 430, -65), Quaternion.identity);
		
		SpellCard c = go.GetComponent<SpellCard>();

		string name = cardDebuffs_names.Find(
			delegate (string element) {
				return element.Equals(type);
			}
		);

		c.INI(res.deck_cardInfos[name], 0, false);
        
        return c;
    }

	
	public void pressDeckCards () {
		if(Input.GetMouseButtonDown (0) && AllowToTake){
				RaycastHit hit;
									Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
									// The raycast sees only layer 10, and only activated cards can
									// be taken.
									if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 10)){
					button_deckCard card = hit.collider.GetComponent<button_deckCard>();
					if(card.activated){
						takeCard(card);
					}
				}
		}
	}

	public void changeCardFade(button_deckCard card){
		foreach(button_deckCard _card in deck_cards){
			// The chosen card keeps full color and every other card in the hand is faded.
			if(_card == card){
				_card.changeColor(button_deckCard.CARDACTIONS.selected);
			}else{
				_card.changeColor(button_deckCard.CARDACTIONS.faded);
			}
		}
	}
	public void resetCardFade(){
		foreach(button_deckCard _card in deck_cards){
				_card.changeColor(button_deckCard.CARDACTIONS.selected);
			
		}
	}

	public static void s_AddNewCard(){
		Instance.StartCoroutine(Instance.AddNewCard(0));
	}

	public void buyCard(button_deckCard selectedCard){

	}

	/// <summary>
	/// After appending, the whole hand is slid again, so the new card goes to the slot after the
	/// last one.
	/// </summary>
	public IEnumerator AddNewCard(float t){
		yield return new WaitForSeconds(t);
		deck_cards.Add(generateCard());
		StartCoroutine(moveOutCards());
	}

	public IEnumerator changeCardsToCursed(int amount){
		// Waits until no slide is running so the cards being changed are in place.
		do{
			yield return null;
		}while(movingCardsOut);
		List<button_deckCard> cards = new List<button_deckCard>();

		foreach(button_deckCard b in deck_cards){
			if(b.card.type != deck_cardInfo.TYPE.Debuff){
				cards.Add(b);
			}
		}

		// Up to amount random non-debuff cards become "card_blank", each picked once; with 3
		// requested and 2 eligible, only 2 change.
		for(int i = 0; i < amount; i++){
			if(cards.Count == 0){
				yield break;
			}
			int r = UnityEngine.Random.Range(0, cards.Count);
			StartCoroutine(cards[r].changeCard(res.deck_cardInfos["card_blank"]));
			cards.RemoveAt(r);

		}
	}

	public void changeCardsToCursed(string cardType, block desiredBlock, Vector3 position, MonsterClass m){
		tempDebuffCardType = cardType;

		string name = cardDebuffs_names.Find(
			delegate (string element) {
				return element.Equals(cardType);
			}
		);

		GameObject go = Instantiate (res.gamePrefabs["hex_curse"], position-new Vector3(0,0, 0.5f), Quaternion.identity) as GameObject;
		// The block turns into a curse block, and the curse object is stored under "curse";
		// Dictionary.Add throws if the block already has that key.
		desiredBlock.blockType = block.BLOCKTYPE.curse;
		go.GetComponent<hex_curse> ().INI (res.deck_cardInfos[name], desiredBlock.selfObject.transform.position - new Vector3 (0, 0, 1),m);
		desiredBlock.TempObjectsDict.Add ("curse", new block.tempObject(go, string.Empty, 1));
	}

	public void blank(){

	}

    public void useCard()
    {
		// With nothing selected, this only unlocks tapping again.
		if (selectedCard == null) {
			globalVals.notAllowedToTap = false;
			return;
		}

        selectedCard.allowToTake = false;
        selectedCard.effectScript.shot = true;
        selectedCard.gameObject.collider.enabled = false;

        // The slot index is read before removal because it picks the "deckCardOpen_" animation for
        // that slot.
        int shootIndex = deck_cards.IndexOf(selectedCard);
        deck_cards.Remove(selectedCard);//удаляем карту с рабочего поля
        // Pulled 15 units toward the camera so the played card draws over the hand.
        selectedCard.gameObject.transform.position -= new Vector3(0, 0, 15);

        StartCoroutine(AddNewCard(0.05f));
        StartCoroutine(selectedCard.animation.Play("deckCardOpen_" + shootIndex, () => {
		    StartCoroutine(selectedCard.dispersion());
				}));
    }

    /// <summary>
    /// Ends a card play: tapping is allowed again, the fade is cleared and the selection is
    /// dropped.
    /// </summary>
    public IEnumerator useCard_End()
    {
        if (cardInfo.type == deck_cardInfo.TYPE.Debuff)
        {
            switch (cardInfo.id)
            {
                case "card_heroPoison":
                    
                    break;
                case "card_corrosion":
                    
                    break;
            }
        }

        globalVals.notAllowedToTap = false;
        Instance.resetCardFade();
        selectedCard = null;
        yield return 0;
    }

    public void foldCard()
    {

    }

	public void takeCard(button_deckCard btnDeckCard){
		// Tapping the already raised card again does nothing; otherwise the previous card is
		// lowered and the new one raised.
		if(tempSelectedCard == btnDeckCard){
			return;
		}
			
		if(tempSelectedCard != null){
			tempSelectedCard.moveCard(false);
		}
		tempSelectedCard = btnDeckCard;
		changeCardFade(btnDeckCard);
		btnDeckCard.moveCard(true);

		// Uses the linked description menu when there is one, else queues it through the GUI
		// controller.
		if (card_menu != null) {
			card_menu.ini_cardMenu (btnDeckCard);
		} else {
			guiController.Instance.AddMenuToQueue("menu_cardDescription");
		}
				
	}
}
