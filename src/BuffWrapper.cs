/*
 * Wraps buff callbacks in the buffTimer countdown. BuffImmidiate runs once at construction,
 * BuffAction runs each time the timer expires, and BuffEnd runs once the repeats run out, while an
 * attached deck card shows the remaining time.
 */
using UnityEngine;

public class BuffWrapper : buffTimer
{
    public SPELL_TYPE spellType;

    System.Action BuffAction;
    public System.Action BuffEnd;

    /// <summary>
    /// Example: timer 2 and repeatTime 3 fire BuffAction on the second, fourth and sixth checkTime
    /// call, then BuffEnd.
    /// </summary>
    public BuffWrapper(int timer, int repeatTime, System.Action BuffAction, SPELL_TYPE spellType = SPELL_TYPE.none, System.Action BuffEnd = null, System.Action BuffImmidiate = null, button_deckCard deck_card = null)
    {
        this.timer = timer;
        this.baseTimer = timer;
        this.repeatTime = repeatTime;
        this.spellType = spellType;
        this.BuffAction = BuffAction;
        this.BuffEnd = BuffEnd;
        this.deck_card = deck_card;

        if (BuffImmidiate != null)
            BuffImmidiate();

        if (deck_card != null)
        {
            deck_card.textMesh_time.gameObject.SetActive(true);
            deck_card.textMesh_time.text = timer.ToString();
            deck_card.textMesh_time.Commit();
        }
    }

    protected override void ApplyEffect()
    {
        if (BuffAction != null)
            BuffAction();
    }

    protected override void EndEffect()
    {
        if (BuffEnd != null)
            BuffEnd();
    }
}
