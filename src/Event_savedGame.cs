/*
 * Asks whether to continue a saved game or start over; either choice closes the dialog and enters
 * the dungeon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Event_savedGame: EventDialogHandler {
    void OnEnable(){
        Messenger.AddListener("EventSave_newGame",EventDialog_newGame);
        Messenger.AddListener("EventSave_continueGame",EventDialog_continueGame);
        transform.localPosition = new Vector3(0,0,81);
    }
    void OnDisable(){
        Messenger.RemoveListener("EventSave_newGame",EventDialog_newGame);
        Messenger.RemoveListener("EventSave_continueGame",EventDialog_continueGame);
    }


    void EventDialog_newGame(){
        globalVals.dInfo.RawSave.Clear();
        // Charges the entry fee as a negative meat change, broadcasting only when a
        // ChangeMeatValue listener is registered.
        if (Messenger.eventTable.ContainsKey("ChangeMeatValue")){
            Messenger.Broadcast<int>("ChangeMeatValue", - globalVals.dInfo.enterFee);
        }
        StartCoroutine(EventDialog_End());
    }
    void EventDialog_continueGame (){
        StartCoroutine(EventDialog_End());
    }
    /// <summary>
    /// Closing starts first; after 0.2 seconds the music fades and the start sound plays, and after
    /// another 0.2 seconds closeGates runs with LoadDungeon and the menu's gate doors. closeGates
    /// is started as a coroutine on gameState.Instance rather than on this dialog.
    /// </summary>
    IEnumerator EventDialog_End (){
        StartCoroutine(coEnd());
        yield return new WaitForSeconds(0.2f);
        soundManager.FadeMusic(gameState.Instance.source_gameMusic,-1,0,1);
        soundManager.playSound(Resources.Load("sounds/quest_start") as AudioClip,1,1,false);
        gameState.Instance.mapMusic.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        gameState.Instance.StartCoroutine(gameState.Instance.closeGates(gameState.Instance.LoadDungeon,menu_preperation.Instance.gameDoors));
    }
}
