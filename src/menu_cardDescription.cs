/*
 * Shows a detail popup for the selected hand card, with its name, description, price, icon and
 * buttons to use, fold or destroy it. Start registers messenger listeners, hands itself to
 * cardController and fills the view from tempSelectedCard, and reINI_card refills the view for
 * another card. Every close path puts the card back, clears tempSelectedCard, removes the black
 * field and plays the fadeMenu clip. When the clip ends, the popup uses or folds the card where
 * asked, resets gameLayer to 0 and destroys itself.
 */
using System;
using UnityEngine;

public class menu_cardDescription : MonoBehaviour
{
	#region Variables
		public tk2dTextMesh txt_name;
		public tk2dTextMesh txt_Description;
		public tk2dTextMesh txt_price;
		public tk2dSprite priceIcon;
		
		/// <summary>
		/// These are the layers the outside-click raycast in Update tests, and a click that hits
		/// nothing on them closes the menu.
		/// </summary>
		public LayerMask mask;
		
		private deck_cardInfo card;
		public button_sprite btn_use;
		
		public GameObject btnFold;
		public GameObject btnUse;
		public GameObject btnDestroy;
		
		#region Card Image
			[SerializeField]
			private tk2dSprite cardIcon;
		#endregion
		
		public button_deckCard selectedCard;
		[SerializeField]
		private AnimationClip clip;
		/// <summary>
		/// Every close path sets this, so Update cannot start a second close while the fade plays.
		/// </summary>
		private bool menuClosed;
	#endregion
		
	#region Initialization
		void OnDisable(){
			Messenger.RemoveListener("menu_cardDescription_exit", closeMenuStart);
			Messenger.RemoveListener("menu_cardDescription_useCard", closeMenuUse);
			Messenger.RemoveListener("menu_cardDescription_foldCard", closeMenuFold);
		}

		void Start ()
		{
			Messenger.AddListener("menu_cardDescription_exit", closeMenuStart);
			Messenger.AddListener("menu_cardDescription_useCard", closeMenuUse);
			Messenger.AddListener("menu_cardDescription_foldCard", closeMenuFold);
			
			cardController.Instance.card_menu = this;
			
			// Reads cardController.Instance.tempSelectedCard, which ini_cardMenu dereferences, so
			// it must be set before this popup starts.
			ini_cardMenu(cardController.Instance.tempSelectedCard);
		}
		
		void OnEnable(){
			// Each close path deletes the black field added here.
			guiController.Instance.AddBlackField();
		}
		
		public void ini_cardMenu(button_deckCard selectedCard){
			this.selectedCard = selectedCard;
			
			card = selectedCard.card;

			txt_name.text = card.cardName.ToLower();
			// maxChars is matched to the text length so the whole name fits, and Commit rebuilds
			// the mesh with the new text.
			txt_name.maxChars = txt_name.text.Length;
			txt_name.Commit();
			
			txt_Description.text = card.description;
			txt_Description.maxChars = txt_Description.text.Length;
			txt_Description.Commit();
			
			txt_price.text = card.priceVal.ToString();
			
			// A Buff priced 9999 shows the current moves count instead of a price; with 7 moves,
			// the label reads 7.
			if(card.priceVal == 9999 && card.type == deck_cardInfo.TYPE.Buff)
				txt_price.text = gameController.Instance.gVals.moves.ToString();
			txt_price.Commit();

			// Cleared before the checks below, which may set it again for an unaffordable card or
			// an enemy card with no monster.
			btn_use.inactive = false;
			
			cardIcon.SetSprite(card.sprID);
			
			// Debuff cards offer only the destroy button, and all other cards offer fold and use.
			if(card.type == deck_cardInfo.TYPE.Debuff) {
				btnFold.SetActiveRecursively(false);
				btnUse.SetActiveRecursively(false);
				
				btnDestroy.SetActiveRecursively(true);
			}else{
				btnFold.SetActiveRecursively(true);
				btnUse.SetActiveRecursively(true);
				
				btnDestroy.SetActiveRecursively(false);
			}
			
			btn_use.updateSprite();
			
			switch(card.priceType){
			case deck_cardInfo.PRICETYPE.mana:
				priceIcon.spriteId = priceIcon.GetSpriteIdByName("price_mana");
				// For example, a price of 3 with 2 mana disables use and destroy. Fold is disabled
				// whenever mana is below 2, whatever the price.
				if(card.priceVal > gameController.Instance.gVals.mana){
					btn_use.inactive = true;
					btnDestroy.GetComponent<button_sprite>().inactive = true;
				}
				if(gameController.Instance.gVals.mana < 2)
					btnFold.GetComponent<button_sprite>().inactive = true;
				break;
			case deck_cardInfo.PRICETYPE.money:
				priceIcon.spriteId = priceIcon.GetSpriteIdByName("icon_cash");
				break;
			}
		
			gameObject.transform.position = new Vector3(320, 600, -10);
			
			// Update only closes on an outside click at layer 1, and the close callbacks return
			// the layer to 0.
			gameState.Instance.gameLayer = 1;
			
			iniGuiCardSelecter();
			
			// An enemy-targeted card cannot be used while no monster instance exists.
			if(MonsterClass.Instance == null && card.usedOn == "enemy")
				btn_use.inactive = true;
		}
		
		//Used when displaying a card from the Heroes ground
		public void reINI_card(button_deckCard selectedCard){
			this.selectedCard = selectedCard;
			
			card = selectedCard.card;
			txt_name.text = card.cardName.ToLower();
			txt_name.maxChars = txt_name.text.Length;
			txt_name.Commit();
			
			txt_Description.text = card.description;
			txt_Description.maxChars = txt_Description.text.Length;
			txt_Description.Commit();
			
			// Unlike ini_cardMenu, this keeps the popup's position and always shows priceVal, even
			// for buffs priced 9999.
			txt_price.text = card.priceVal.ToString();
			txt_price.Commit();
			
			cardIcon.SetSprite(card.sprID);
			
			// These sprite names must be set before updateSprite below picks the button's look.
			btn_use.spriteID_toggleOff = "btn_off_useMagic";
			btn_use.spriteID_toggleOn = "btn_on_useMagic";
			
			if(card.type == deck_cardInfo.TYPE.Debuff) {
				btnFold.SetActiveRecursively(false);
				btnUse.SetActiveRecursively(false);
				
				btnDestroy.SetActiveRecursively(true);
			}else{
				btnFold.SetActiveRecursively(true);
				btnUse.SetActiveRecursively(true);
				
				btnDestroy.SetActiveRecursively(false);
			}
			
			btn_use.updateSprite();
			
			switch(card.priceType){
			case deck_cardInfo.PRICETYPE.mana:
				priceIcon.spriteId = priceIcon.GetSpriteIdByName("price_mana");
				if(card.priceVal > gameController.Instance.gVals.mana){
					btn_use.inactive = true;
					btnDestroy.GetComponent<button_sprite>().inactive = true;
				}
				if(gameController.Instance.gVals.mana < 2)
					btnFold.GetComponent<button_sprite>().inactive = true;
				break;
			case deck_cardInfo.PRICETYPE.money:
				priceIcon.spriteId = priceIcon.GetSpriteIdByName("icon_cash");
				break;
			}
			gameState.Instance.gameLayer = 1;
			
			iniGuiCardSelecter();
			
			if(MonsterClass.Instance == null && card.usedOn == "enemy")
				btn_use.inactive = true;
		}
		
		//Use this first in Project, in other cases it should be custom
		private void iniGuiCardSelecter(){
			switch(card.usedOn){
			case "enemy" :
				
				break;
			case "player":
				
				break;
			case "both"	:
				
				break;
			}
		}
	#endregion
		
	#region Control
		void Update ()
		{
			if(Input.GetMouseButtonDown(0)){
				RaycastHit hit;				
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);		
				
				// Only a click that hits no collider in mask counts as outside, so clicks on the
				// popup's own buttons leave it open.
				if(!Physics.Raycast(ray, out hit, Mathf.Infinity, mask)) {
					if(!menuClosed && gameState.Instance.gameLayer == 1)
						closeMenuStart();
				}
			}
		}
		
		/// <summary>
		/// This is the cancel path: only its callback clears cardController.selectedCard.
		/// </summary>
		public void closeMenuStart(){
			menuClosed = true;

			guiController.Instance.DeleteBlackField();
			selectedCard.moveCard(false);
			cardController.Instance.tempSelectedCard = null;
			
			cardController.Instance.resetCardFade();
			
			//play animation
			StartCoroutine(animation.Play("fadeMenu", closeMenu_start));
		}
		
		public void closeMenuUse(){
			menuClosed = true;
			selectedCard.moveCard(false);
			cardController.Instance.tempSelectedCard = null;
			
			guiController.Instance.DeleteBlackField();
			//play animation
			StartCoroutine(animation.Play("fadeMenu", closeMenu_use));
		}
			
		/// <summary>
		/// Fold sets menuClosed, so a click outside during the fade does not also start
		/// closeMenuStart.
		/// </summary>
		public void closeMenuFold(){
			menuClosed = true;
			selectedCard.moveCard(false);
			cardController.Instance.tempSelectedCard = null;
			guiController.Instance.DeleteBlackField();
			
			cardController.Instance.resetCardFade();
			
			//play animation
			StartCoroutine(animation.Play("fadeMenu", closeMenu_fold));
		}
		
		private void closeMenu_start(){
			cardController.Instance.selectedCard = null;
			gameState.Instance.gameLayer = 0;
			Destroy(this.gameObject);
		}
		
		/// <summary>
		/// The card is used only after the fade ends; the popup is destroyed right after.
		/// </summary>
		private void closeMenu_use(){
			//start using Card
			selectedCard.useCard();
			gameState.Instance.gameLayer = 0;
			Destroy(this.gameObject);
		}
		
		private void closeMenu_fold(){
			//start folding Card
			selectedCard.foldCard();
			gameState.Instance.gameLayer = 0;
			Destroy(this.gameObject);
		}
	#endregion
}
