/*
 * Slides a panel of dialog buttons in and out with two-step tweens and keeps the buttons locked
 * while the panel moves. Start records the resting position and runs the entry. coEnd reverses the
 * entry back to that position, so Start must have run before coEnd is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventDialog_btnsController: MonoBehaviour {
    [SerializeField]
    private float pos_toSend, extraOffset, timer , prePauseTime;
    [SerializeField]
    private Transform t_send;
    public List<button_scale> btns;
    [SerializeField]
    private Vector3 startPos;
    IEnumerator Start(){
        startPos = t_send.transform.localPosition;
        // Two buttons need less travel: with 2 buttons the panel overshoots to 295 units below
        // startPos, then eases back up to 265 below it.
        if (btns.Count == 2){
            pos_toSend = -265;
            extraOffset = -295;
        }else{
            pos_toSend = -340;
            extraOffset = -395;
        }
        foreach (button_scale btn in btns){
            btn.disallow = true;
        }
        yield return new WaitForSeconds(prePauseTime);
        Tween.MoveLerp(t_send,t_send.transform.localPosition,startPos + new Vector3(0,extraOffset,0),timer,null,EasingType.Sine,Easing.EaseOut);
        yield return new WaitForSeconds(timer + 0.1f);
        Tween.MoveLerp(t_send,startPos + new Vector3(0,extraOffset,0),startPos + new Vector3(0,pos_toSend,0),timer * 0.5f,null,EasingType.Sine,Easing.EaseIn);
        yield return new WaitForSeconds(timer * 0.5f);
        foreach (button_scale btn in btns){
            btn.disallow = false;
        }
    }

    public IEnumerator coEnd(float timer){
        foreach (button_scale btn in btns){
            btn.disallow = true;
        }
        // Drops any tween entry still held for t_send before each new move, so each leg of the
        // exit starts from the panel's current position.
        Tween.transfromVals.Remove(t_send);
        Tween.MoveLerp(t_send,t_send.transform.localPosition,startPos + new Vector3(0,extraOffset,0),timer,null,EasingType.Sine,Easing.EaseOut);
        yield return new WaitForSeconds(timer);
        Tween.transfromVals.Remove(t_send);
        Tween.MoveLerp(t_send,t_send.transform.localPosition,startPos,timer * 0.5f,null,EasingType.Sine,Easing.EaseIn);
        yield return new WaitForSeconds(timer * 0.5f);
    }
}
