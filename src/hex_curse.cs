/*
 * A curse card placed on the board that the player can pay mana to remove. INI sets the price
 * (card price plus the global extra mana price) and starts coINI. coINI waits for the menus to
 * clear, shows a first-time explanation popup for the card, registers the card in
 * gameVals.curseCards, then flies and spins the card to endPos and shows its price. The _pressed
 * flag blocks clicks until that entry finishes. A short tap pays the price and destroys the card.
 * Holding for more than 0.25 seconds opens the info popup instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ES2Types;

public class hex_curse : MonoBehaviour 
{
    public static hex_curse Instance;
    public deck_cardInfo card;
    private int price;
    [SerializeField] private GameObject manaPrefab;
    [SerializeField] private tk2dTextMesh manaPrice;
    [SerializeField] private tk2dSprite sprite_icon;
    [SerializeField] private ParticleSystem ps;
    Vector3 pos_base;
    bool _pressed = false;

    public Dictionary<string, bool> alreadyBuffed = new Dictionary<string, bool>();

    public void INI(deck_cardInfo card, Vector3 endPos, MonsterClass m)
    {
        // Example: priceVal 3 with extraManaPrice 1 gives a price of 4.
        price = card.priceVal + gameVals.Instance.extraManaPrice;
		ps.gameObject.SetActive(false);

		pos_base = transform.position;

        this.card = card;
        manaPrice.text = price.ToString();
        manaPrice.Commit();
        sprite_icon.SetSprite(card.sprID);
        StartCoroutine(coINI(endPos, m));
    }

    void OnDestroy()
    {
        gameVals.instance.curseCards.Remove(this);
    }

    IEnumerator coINI(Vector3 endPos, MonsterClass m)
    {
        _pressed = true;
        // Waits only while the menu queue is non-empty and the game layer is not 0; either
        // condition alone lets the card continue.
        while(guiController.Instance.menuQueue.Count != 0 && gameState.Instance.gameLayer != 0)
        {
            yield return 0;
        }

        // Fixes the target depth at 41.8 while the card is lifted to -3 in front during the
        // flight.
        endPos = new Vector3(endPos.x, endPos.y, 41.8f);
        gameObject.transform.position = new Vector3(transform.position.x, transform.position.y, -3f);

        res.pools["efx_blackSmoke"].Spawn(new Vector3(transform.position.x, transform.position.y, -2f), Quaternion.identity);

        // The explanation is shown only once per curse id. The flag is set before the popup so a
        // later curse of the same kind skips it. The player must click, no sooner than 0.6 seconds
        // in, to go on.
        if (!globalVals.notifyInfoCurse_bools[card.id])
        {
            globalVals.notifyInfoCurse_bools[card.id] = true;
            GameObject o = (GameObject)Instantiate(res.gamePrefabs["curse_notify"], new Vector3(320,480,-0.25f), Quaternion.identity);
            Notify_curse script = o.GetComponent<Notify_curse>();
            script.INI(card);
            _pressed = true;
            yield return new WaitForSeconds(0.6f);
            while (true)
            {
                if (Input.GetMouseButtonDown(0))
                    break;
                yield return 0;
            }
            script.end();
        }

        // OnDestroy removes the card from this list, so the list only holds cards that have
        // finished their intro.
        gameVals.instance.curseCards.Add(this);

        yield return new WaitForSeconds(0.1f);


        Tween.Scale(gameObject, 1.2f, 1f, 0.5f, null, EasingType.Sine, Easing.EaseIn);
        soundManager.playSound((AudioClip)Resources.Load("sounds/Vzmah"), 0.7f, 1f);
        Tween.MoveLerp(transform, transform.position, endPos, 0.55f, null, EasingType.Quadratic, Easing.EaseOut, true);
        StartCoroutine(Tween._Rotate(transform, 0.55f, new Vector2(0f, 360f), EasingType.Sine, Easing.EaseOut));

        yield return new WaitForSeconds(0.55f);
        Tween.Scale(manaPrefab, 0, 1.1f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.2f);
        Tween.Scale(manaPrefab, 1.1f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		ps.gameObject.SetActive(true);

		// From here on the card accepts clicks.
		_pressed = false;
        if (card.id == "card_horrendous")
        {
            res.pools["efx_fear"].Spawn(creatureGUI.POS_HEROICON - new Vector3(0f, 10f, 42f), Quaternion.identity);
        }

        // Snaps to endPos in case the tween has not landed exactly on it.
        transform.position = endPos;

        // Tells the throwing monster the curse has landed; m may be null when no monster threw it.
        if(m != null )
            m.isThrowingCurse = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray raypos = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Physics.Raycast returns the nearest collider, so the press counts only when this
            // card is the front-most hit.
            if (Physics.Raycast(raypos, out hit, Mathf.Infinity))
            {
                if (hit.collider == collider && !_pressed)
                {
                    StartCoroutine(coPressed());
                }
            }
        }
    }

    IEnumerator coPressed()
    {
        float timer = 0f;
        Tween.Scale(gameObject, 1f, 1.2f, 0.2f, null, EasingType.Sine, Easing.EaseWithReturn);
        // Counts how long the button is held. Past 0.25 seconds it opens the self-closing info
        // popup and skips the payment.
        while (Input.GetMouseButton(0))
        {
            timer += Time.deltaTime * 1f;
            if (timer > 0.25f)
            {
                GameObject o = (GameObject)Instantiate(res.gamePrefabs["curse_notify"], new Vector3(320, 480, -0.25f), Quaternion.identity);
                Notify_curse script = o.GetComponent<Notify_curse>();
                script.INI(card, true);
                _pressed = false;
                yield break;
            }
            yield return 0;
        }

        // Example: price 4 with mana 6 leaves 2 mana and removes the card; with mana 3 the
        // not-enough-mana notice is queued and the card stays. Destroy takes effect at the end of
        // the frame, so the debuff clear and the mana deduction after it still run.
        if (price <= gameVals.Instance.mana && timer < 0.25f)
        {
            res.pools["efx_card_distractionBurned"].Spawn(transform.position - new Vector3(0f, 10f, 1f), Quaternion.Euler(new Vector3(270, 0, 0)));
            Destroy(gameObject);
            gameController.Instance.clearDebuff(card.id);
            gameVals.Instance.mana -= price;
            yield break;
        }
        guiController.Instance.AddMenuToQueue("notify_notEnoughMana");
        _pressed = false;
    }

    /// <summary>
    /// Removes the card and its debuff without charging mana.
    /// </summary>
    public void Break()
    {
        res.pools["efx_card_distractionBurned"].Spawn(transform.position - new Vector3(0f, 10f, 1f), Quaternion.Euler(new Vector3(270, 0, 0)));
        Destroy(gameObject);
        gameController.Instance.clearDebuff(card.id);
    }

    /// <summary>
    /// val may be negative: a price of 4 with val -1 shows 3.
    /// </summary>
    public void changePrice(int val)
    {
        price += val;
        manaPrice.text = price.ToString();
        res.pools["efx_level_less"].Spawn(manaPrice.gameObject.transform.position - new Vector3(0f, 0f, 1f), Quaternion.identity);
    }
}
