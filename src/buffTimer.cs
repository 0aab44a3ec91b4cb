using UnityEngine;

/// <summary>
/// Countdown base class: timer counts down to zero, resets to baseTimer and uses up one repeat; a
/// timer of -1 means it never ticks.
/// </summary>
public class buffTimer
{
    public int timer;
    public int baseTimer;
    public int repeatTime;

    public button_deckCard deck_card;

    public buffTimer()
    {}

    public void checkTime()
    {
        // A timer of -1 is frozen: no countdown, no repeat and no label update.
        if (timer == -1)
            return;
            
		timer--;

		// Example: baseTimer 3, repeatTime 2 gives effects on ticks 3 and 6, then the end
		// callback.
		if (timer == 0)
		{
            timer = baseTimer;
            
            repeatTime--;

            ApplyEffect();
		}
		
        // This check runs on every tick, so a repeatTime that starts at 0 ends the buff on its
        // first tick.
        if (repeatTime == 0)
        {
            EndEffect();
            
            // Unhooks from the open-block and pre-turn events so an ended buff stops ticking (a
            // monster's poison ticks on both; left on the pre-turn one it went on for ever).
            gameController.Instance.event_openBlock -= checkTime;
            gameController.Instance.preTurn_event -= checkTime;
        }

        if (deck_card != null)
        {
            deck_card.textMesh_time.text = timer.ToString();
            Tween.Scale<tk2dTextMesh>(deck_card.textMesh_time.gameObject , 1 , 1.2f ,.2f , null, EasingType.Linear , Easing.EaseWithReturn);
        }
	}
	
	protected virtual void ApplyEffect(){}
	protected virtual void EndEffect(){}
}
