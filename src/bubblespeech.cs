/*
 * Speech bubble that, timeHold seconds after enabling, picks a random line for its speaker type,
 * commits it and plays the default animation. Monster lines come from the monsterWords
 * localization table; trader and scholar lines come from built-in arrays replaced by English ones
 * when the language is English. SetTraderResponse lets a trader comment on an item, with
 * animPlaying and isExist keeping responses from overlapping and the hide clip from replaying.
 */
using UnityEngine;

public class bubblespeech : MonoBehaviour {
	/// <summary>
	/// Keys into res.localization["monsterWords"], not display text.
	/// </summary>
	private string[] txts = new string[] {"Roar","Hissing","crush","meat","Preciousss"};
	 string[] txts_trader = new string[] {"Лучшие товары, отвечаю!","Добро за серебро!","Добро пожаловать!"};
	 string[] txts_scholar = new string[] {"Выбери одно из умений, путник","Уменя на все случаи..э..пушетествия","Развивай коробочку"};
	[SerializeField] private tk2dTextMesh bubbleText;
	public SPEECHTYPES speechTypes;
	public float timeHold = 0f;
	private bool animPlaying;
	private bool isExist = true;
	void OnEnable () {
		Invoke("SetSpeech",timeHold);
	}
	void SetSpeech(){
		// The English arrays are shorter; Random.Range's exclusive upper bound keeps every pick in
		// range.
		if(gameState.Instance.language == gameState.LANG.en){
			txts_trader = new string[] {"Best goods!","Greetings!"};
			txts_scholar = new string[] {"Greetings"};
		}
		if(speechTypes == SPEECHTYPES.monster){
			 bubbleText.text = res.localization["monsterWords"][txts[Random.Range(0,txts.Length)]];
		}
		else if(speechTypes == SPEECHTYPES.inGameTrader){
			bubbleText.text = txts_trader[Random.Range(0,txts_trader.Length)];
		}
		else if(speechTypes == SPEECHTYPES.inGameScholar){
			bubbleText.text = txts_scholar[Random.Range(0,txts_scholar.Length)];
		}
		
		
		bubbleText.Commit();
		animation.Play();
	}
	
	public void SetTraderResponse(string itemName,int lootType){
		// About three times in four the trader stays silent and a visible bubble is hidden; only
		// the remaining quarter produces a response.
		if(Random.value > 0.25f){
			if(isExist){
			animation.Play("animation_bubbleHide");
			isExist = false;
			}
			return;
		}
		// A response still showing or hiding blocks new ones until Off or Off2 clears animPlaying.
		if(animPlaying) return;
		animPlaying = true;
		string[] s = new string[3];
		// lootType 0, 1 and 2 pick line sets; any other value keeps the three-entry array of
		// nulls.
		if(lootType == 0){
			s = new string[] {"Aaa.. "+itemName+". Защитит от любого удара!","Щит высочайшего качества!",itemName+" надежно прикроет тебя. Бери!"};
			if(gameState.Instance.language == gameState.LANG.en)s = new string[] {"Aaa.. "+itemName+". Protect from any strike!","Best quality shield!"};
		}
		else if(lootType == 1){
			s = new string[] {"Очень мощное оружие!",itemName+" веский аргумент в любой драке.","C такой штукой и мне бы было не страшно!"};
			if(gameState.Instance.language == gameState.LANG.en)s = new string[] {"Very powerfull weapon!",itemName+" great argument in any fight"};
		}
		else if(lootType == 2){
			s = new string[] {"Достойно короля!","Эх..сам бы взял да размерчик не тот.","Отличный выбор!"};
			if(gameState.Instance.language == gameState.LANG.en)s = new string[] {"Very powerfull weapon!",itemName+" great argument in any fight"};
		}
		isExist = true;
		bubbleText.text = s[Random.Range(0,s.Length)];
		bubbleText.Commit();
		animation.Play();
		Invoke("Off",2f);
	}
	
	/// <summary>
	/// A shown bubble plays the hide clip and frees animPlaying 0.4 s later via Off2; an already
	/// hidden one frees it at once.
	/// </summary>
	void Off(){
		if(isExist){
			animation.Play("animation_bubbleHide");
			isExist = false;
			Invoke("Off2",0.4f);
		}
		else{
			animPlaying = false;
		}
	}
	void Off2(){
		animPlaying = false;
	}
	
	public enum SPEECHTYPES{monster,inGameTrader,inGameTraderRespond,inGameScholar};
}
