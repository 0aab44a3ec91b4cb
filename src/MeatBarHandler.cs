/*
 * Shows the heart container count and its refill timer text, and changes the count when a
 * "ChangeMeatValue" message arrives. ChangeHeartAmount adds to globalVals.heartContainer_amount
 * and clamps it to 0..max. It spawns a green or red floating value, shows or hides the timer text
 * and restarts a timer through gameState. UpdateVal, UpdateSupplies and CheckMeatSupplies refresh
 * the texts from outside, and the first two do nothing while the game state is game.
 */
using UnityEngine;
using System;

public class MeatBarHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and not cleared by this class.
    /// </summary>
    public static MeatBarHandler Instance;

    [SerializeField]
    private tk2dTextMesh TMesh_Val;

    [SerializeField]
    private tk2dTextMesh TMesh_Time;

    

	void OnEnable () 
    {
        Messenger.AddListener<int>("ChangeMeatValue", ChangeHeartAmount);
	}

    void OnDisable()
    {
        Messenger.RemoveListener<int>("ChangeMeatValue", ChangeHeartAmount);
    }

	void Awake () 
    {
        Instance = this;
	}

    void Start()
    {
    }

    /// <summary>
    /// A zero amount returns before anything changes. The gain/loss branch compares the clamped
    /// result to the old value. For example, at 5 of max 6 an amount of +3 clamps to 6 and still
    /// shows "+ 3". At 6 of 6 an amount of +1 stays 6, is not greater, and takes the red branch,
    /// showing the timer text.
    /// </summary>
    public void ChangeHeartAmount(int amount)
    {
        // The camera's y is added to the popup's y so it appears at the same screen height
        // wherever the camera is.
        Vector2 camPosition = Camera.main.transform.position;

        int _savePrevVal = globalVals.heartContainer_amount;

        if (amount == 0) return;
        else globalVals.heartContainer_amount += amount;

        globalVals.heartContainer_amount = Mathf.Clamp(globalVals.heartContainer_amount, 0, globalVals.heartContainer_amountMax);

        if (globalVals.heartContainer_amount > _savePrevVal)
        {
            new BarValue_Handler("valuePriceAnimation", "+ ", amount, new Vector3(470, 930 + camPosition.y, -20), BarValue_Handler.COLOR.Green);

            TMesh_Val.text = globalVals.heartContainer_amount.ToString();

            if (globalVals.heartContainer_amount == globalVals.heartContainer_amountMax)
            {
                TMesh_Time.gameObject.SetActive(false);
            }

            // Any gain resets the timer target to the current time.
            gameState.Instance.targetTime = DateTime.Now;
        }
        else
        {
            new BarValue_Handler("valuePriceAnimation", string.Empty, amount, new Vector3(470, 930 + camPosition.y, -20), BarValue_Handler.COLOR.Red);

            TMesh_Val.text = globalVals.heartContainer_amount.ToString();

            TMesh_Time.gameObject.SetActive(true);

        }

        // The second AddTimer argument is true only when timer_heart is zero.
        if (gameState.Instance.timer_heart == 0)
        {
            gameState.Instance.AddTimer(gameState.Instance.timer_base, true, true);
        }
        else
        {
            gameState.Instance.AddTimer(gameState.Instance.timer_base, false, true);
        }
    }

    /// <summary>
    /// Ignored in the game state. When the count is at max, the timer text is hidden.
    /// </summary>
    public void UpdateVal(string rawTxt)
    {
        if (gameState.Instance.gameStateType == GAMESTATE_ENUM.game)
        {
            return;
        }

        TMesh_Val.text = rawTxt;
        if (globalVals.heartContainer_amount == globalVals.heartContainer_amountMax && TMesh_Time.gameObject != null)
        {
            TMesh_Time.gameObject.SetActive(false);
        }
    }

    public void UpdateSupplies(string rawTxt)
    {
        
        if (gameState.Instance.gameStateType == GAMESTATE_ENUM.game)
        {
            return;
        }

        TMesh_Time.text = rawTxt;
        

        if (globalVals.heartContainer_amount == globalVals.heartContainer_amountMax)
        {
            TMesh_Time.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the timer text only when the count is at max and gameState reports no timer update in
    /// progress.
    /// </summary>
    public void CheckMeatSupplies()
    {
        TMesh_Val.text = globalVals.heartContainer_amount.ToString();

        if (globalVals.heartContainer_amount == globalVals.heartContainer_amountMax && !gameState.Instance.isTimerUpdating)
        {
            TMesh_Time.gameObject.SetActive(false);
        }
    }
    
}
