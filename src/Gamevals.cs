/*
 * Holds the state of one game run: hero buffs, moves, mana, gold, experience, perks, idols, curses
 * and the shop's item order. A lazily created static instance gives global access, and the
 * constructor also assigns itself to that field, so constructing a new gameVals replaces the
 * shared one and resets the run. Construction also zeroes gold on the GUI, sends the move maximum
 * to it, and reshuffles a copy of res.perks. Property setters clamp their values, and the mana
 * setter also drives an effect, the mana bar and an event. Shop items come from per-type shuffled
 * id lists that refill when used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game values used to determine the developmental flow of the game
/// and its values - one instance
/// </summary>
public class gameVals
{

    //Singleton
    public static gameVals instance;
    /// <summary>
    /// The first read creates the object. Because the constructor also sets instance, any later new
    /// gameVals() becomes the shared instance too.
    /// </summary>
    public static gameVals Instance {

        get {

            if (instance == null) {
                // Construction reads guiController.Instance, globalVals.dInfo and res.perks, so
                // those must be ready before the first access.
                instance = new gameVals();
            }

            return instance;

        }
    }


    /*** Temporary Density intstantitors ***/

    public monsterValues tempM; //Handles instant time of spawning
    public monsterPrefab tempMPrefab; //Handles instant time of spawning prefabs
    /// <summary>
    /// This starts as an empty lambda, so invoking it before a handler is assigned does nothing
    /// instead of throwing.
    /// </summary>
    public monsterMissDelegate _monsterMissDelegate = () => { };

    public float healHeartFloat = 1f;
    public float aidsFrequentcy = 8f;

    /*** Hero Buffs ***/

    public float heroAgility     = 0f;
    public float heroLuck        = 0f;
    public float heroCrit        = 0f;
    public int shieldAbilityFreq = 20;
    public int shieldValue       = 5;

    public float cautiousBuff = -0.1f;

    public int extraManaPrice = 0;
    public bool isInvisible = false;

    /*** End Hero Buffs ***/

    /*** Temporary Gamevalues ***/

    //Scroll system
    public static int baseCopperAmount = 1; 
    public static int baseSilverAmount = 5; 
    public static int baseGoldAmount = 15;
    public static int blueCrystalAmount = 50;

    /// <summary>
    /// Maps a loot type to the ids not yet handed out in its current shuffle.
    /// GetItemToShopFromArray fills and drains it.
    /// </summary>
    Dictionary<string, List<int>> shuffledItemIds = new Dictionary<string, List<int>>();

    /// <summary>
    /// The value is kept in globalVals rather than in this object, so the constructor's reset
    /// leaves bombs untouched.
    /// </summary>
    public int bombs { get { return globalVals.bombs_Amount; } set { globalVals.bombs_Amount = value; } }

    public int crystals = 0;
    public int MAX_SCROLLS = 2;
    
    public idol selectedIdol = null;
    
    public bool notAllowCardSelection = false;
    
    public Hashtable globalEffects = new Hashtable();

    /// <summary>
    /// Only keys 0 and 1 exist, and the constructor creates them. The same holds for mPrefabs.
    /// </summary>
    public Dictionary<int, List<idol>> idols = new Dictionary<int, List<idol>>();
    public Dictionary<int, List<monsterPrefab>> mPrefabs = new Dictionary<int, List<monsterPrefab>>();
	
    /*** END Temporary Gamevalues ***/

    
    /*** Curse Values ***/
	public List<hex_curse> curseCards = new List<hex_curse>();

	/*** END Curse Values ***/

    /*** Perks ***/

    public Dictionary<string, float> missBuffs = new Dictionary<string, float>();
    
    public Dictionary<string, int> moveBuffs = new Dictionary<string, int>();
    
    public List<string> learnedPerksIDs = new List<string>();
    public List<string> learnedPerksIDsSave = new List<string>();
    

    /*** END Perks ***/

    //Moves
    public int base_exp = 10;
    public int baseMoveVal = 2;
    public int MOVES_MAX  = 2;
    public int movesMade = 0;
    public int stepsMade = 0;

    private int _moves = 0;

    //Coin Price
    private int _coinPrice = 12;

    //Hero Experience
    private int _heroEXP = 0;
    private int _expNextLevel = 0;

    //Mana
    public int MAX_mana = 10;

    /// <summary>
    /// Writing _mana directly skips the clamp, the effect, the mana bar update and the event that
    /// the mana setter performs.
    /// </summary>
    public int _mana = 10;

    //Chest Amount
    private int _chestAmount = 0;

    //Gold Amount
    private int _goldAmount = 0;

    public float MODIFIER_GOLD = 1f;
    public float MODIFIER_SCORE = 1f;

    //Game Score
    public int GameScore = 0;

    //Temp gold amount
    public int tempGoldAmount = 0;


    public bool isMonsterKilled = true;
    public int monstersKilled = 0;
    public int monstersKilledSession = 0;
    public int levelPassed = 0;

    public block lastOpenedBlock = null;
    public Vector3 lastBlockPos = new Vector3 ();

    public List<perk> perkList = new List<perk>();
    
    /*** Misc buffs contained in this dictionary ***/
    public Dictionary<string, float> MiscBuffVals = new Dictionary<string, float>();
    
    /*** END MISC BUFFS ***/

    public int killed_eliteMonsters = 0;

    /*** Skill Points -> used to level up stats ***/
    public int skillPoints = 1;
    
    /*** Used for ressurect event ***/
    public int time_ressed = 0;
    public int ressurectionPrice = 1;
    
    public int vals_stepedOnTraps = 0;
    public int vals_altarFound = 0;

    public int goldGrabbed = 0;

    public float mod_tevernPrice = 1f;
    public int skillsLearned = 0;

    /// <summary>
    /// The mana setter clamps against this value, not MAX_mana.
    /// </summary>
    public int maxMana = 999;

    /*** Variue cheet helpers -> Used to determine amount of cash you get from doing certain tasks ***/
    public int cashGot = 0;


    /*** STORAGE SYSTEM ***/
    public List<Hashtable> tempHashtableItems = new List<Hashtable>();


    /*** Constructor ***/
    public gameVals ()
    {

        instance = this;

        tempHashtableItems = new List<Hashtable>();
        learnedPerksIDsSave = new List<string>();


        curseCards = new List<hex_curse>();

        idols.Add (0, new List<idol> ());
        idols.Add (1, new List<idol> ());

        mPrefabs.Add (0, new List<monsterPrefab> ());
        mPrefabs.Add (1, new List<monsterPrefab> ());

        extraManaPrice = 0;

        globalEffects ["firstStrike"] = false;
        maxMana = 999;

        cashGot = 0;
        // This overrides the field initializer, so coin price starts at 21, not 12.
        coinPrice = 21;
        skillsLearned = 0;
        mod_tevernPrice = 0.5f;
        goldGrabbed = 0;
        GameScore = 0;
        stepsMade = 0;
        killed_eliteMonsters = 0;
        time_ressed = 0;
        vals_stepedOnTraps = 0;
        vals_altarFound = 0;

        /*** Zero out the gold ***/

        int base_value = Mathf.Clamp (0, 0, 0);

        goldAmount = base_value;
        guiController.Instance.txt_goldAmount.text = goldAmount.ToString();
        guiController.Instance.txt_goldAmount.Commit();

        monstersKilled = 0;

        /*** Level Info ***/
        GreedyDoorHandler.amountOpened = 0;

        MODIFIER_SCORE = globalVals.dInfo.mod_score;
        MODIFIER_GOLD = globalVals.dInfo.mod_gold;

        lastOpenedBlock = null;

        guiController.Instance.GUI_updateGameValues (guiController.TYPEOFVAL.actionPoints, MOVES_MAX);

        perkList = new List<perk>();
        // The perks are copied into a fresh list, so perkList can be reordered without changing
        // res.perks.
        foreach (perk p in res.perks)
        {
            perkList.Add (p);
        }

        globalVals.Shuffle<perk>(perkList);

        _monsterMissDelegate = () => { };

        MiscBuffVals.Clear();

        healHeartFloat = 1f;
        // This resets the value to 10, not the initializer's 8.
        aidsFrequentcy = 10f;

        heroAgility     = 0f;
        heroLuck        = 0f;
        heroCrit        = 0f;
        shieldAbilityFreq = 20;
        shieldValue       = 5;

        extraManaPrice = 0;

        crystals = 0;

        cautiousBuff = -0.1f;

        learnedPerksIDs = new List<string>();

        // These are statics, so the tavern price and level also restart with each new gameVals.
        Menu_tavern.priceVal = 50;
        Menu_tavern.tavernLevel = 1;

    }
    /*** END Constructor ***/

    public static int COPPER_AMOUNT {

        get {
            // The coin values scale with the hero's coinBonus by factors 1, 3 and 5. For example,
            // a coinBonus of 2 gives copper 3, silver 5+6=11 and gold 15+10=25.
            return baseCopperAmount + HeroClass.Instance.tempHeroValues.coinBonus;
        }

    }

    public static int SILVER_AMOUNT {

        get {
            return baseSilverAmount + HeroClass.Instance.tempHeroValues.coinBonus * 3;
        }

    }

    public static int GOLD_AMOUNT {
        
        get {
            return baseGoldAmount + HeroClass.Instance.tempHeroValues.coinBonus * 5;
        }
        
    }

    /*** Misc gamevalue properties ***/
    public int coinPrice {

        get {
            return _coinPrice;
        }

        set {
            _coinPrice = value;
        }

    }
    /*** Get/Set: HeroEXP Information ***/

    public int heroEXP {

        get {

            return _heroEXP;

        }

        set {

            _heroEXP = value;

            // When EXP reaches the threshold it is reset to 0 through the property, and any excess
            // is dropped. The threshold then grows by 10%, rounded up: 50 becomes 55, and 55
            // becomes 61.
            if (_heroEXP >= expNextLevel) {
                heroEXP = 0;

                int val = Mathf.CeilToInt (expNextLevel*.10f);

                expNextLevel += val;
            }

        }

    }

    public int expNextLevel {

        get {
            return _expNextLevel;
        }
        set {

            _expNextLevel = value;

        }
    }

    /*** Mana Information ***/

    public int mana {

        get {

            return _mana;

        }

        set {
            
            int origVal = _mana;

            // The upper bound comes from the shared instance's maxMana.
            _mana = Mathf.Clamp (value, 0, Instance.maxMana);

            // The effect only plays when mana drops, including a drop caused by clamping.
            if (origVal > _mana) {
                res.pools["efx_level_less"].Spawn (creatureGUI.POS_HEROMANABAR - new Vector3(0, 0, 10), Quaternion.identity);
            }
            else {
            }

            origVal = _mana;

            guiController.Instance.manaBar.UpdateMana ();

            // The broadcast is only sent when a listener for the event is registered.
            if (Messenger.eventTable.ContainsKey ("event_manaChange")) {
                Messenger.Broadcast ("event_manaChange");
            }

        }
    }

    /*** Chest Amount Information ***/

    public int chestAmount {
        get
        {
            return _chestAmount;
        }

        set {
            // Chest count stays within 0..99.
            _chestAmount = Mathf.Clamp (value, 0, 99);
        }

    }


    /*** Gold amount information ***/

    public int goldAmount {

        get {
            return _goldAmount;
        }

        set {
            // Gold stays within 0..999999.
            _goldAmount = Mathf.Clamp (value, 0, 999999);

        }

    }


    /*** Moves Information ***/
    public int moves {

        get {

            return _moves;
        }

        set {

            // Moves clamp to 0..9, and hitting 0 refills to MOVES_MAX, so spending the last move
            // starts a new set. With MOVES_MAX 2, setting moves to 0 gives 2.
            _moves = Mathf.Clamp (value, 0, 9);

            if (_moves == 0) {
                _moves = MOVES_MAX;

            }

        }


    }


    /// <summary>
    /// Sums all moveBuffs values, shifts the current moves by the change in the maximum, then
    /// stores the new maximum and caps moves to it. For example, with base 2, buffs totalling 1, an
    /// old max of 2 and 1 move left, moves becomes 1+3-2=2 and MOVES_MAX becomes 3.
    /// </summary>
    public void calculateMoveMax () {

        int val = 0;
        
        foreach (int i in moveBuffs.Values)
        {
            val += i;
        }
        
        // This goes through the moves setter while MOVES_MAX still holds the old value. A result
        // of 0 therefore refills to the old maximum before the cap below.
        moves += baseMoveVal + val - MOVES_MAX;
        
        MOVES_MAX = baseMoveVal + val;
        
        if (moves > MOVES_MAX)
        { moves = MOVES_MAX; }

    }

    public void updateCoinPrice ()
    {
        
        // The price rises by 10%, rounded up: 21 gives 2.1, rounded to 3, so the price becomes 24,
        // and the next call gives 27.
        int val = Mathf.CeilToInt (coinPrice*0.10f);
        
        coinPrice += val;

    }


    /// <summary>
    /// Returns 0..Num-1 in random order by drawing a random remaining number each round. A Num of 0
    /// or less gives an empty list.
    /// </summary>
    List<int> ShuffleNumbersToList(int Num)
    {
        List<int> nums = new List<int>();
        List<int> shuffled = new List<int>();
        
        for (int i = 0; i < Num; ++i)
        {
            nums.Add(i);
        }
        
        System.Random r = new System.Random();
        while (nums.Count > 0)
        {
            int index = r.Next(nums.Count);
            shuffled.Add(nums[index]);
            nums.RemoveAt(index);
        }
        
        return shuffled;
    }


    /*** Purchase Loot by idType -> retrieve loot info from res ***/
    public void GetItemToShopFromArray(string itemType, out int id)
    {
        //get id from array. If there in no ids left - initiate a new shuffle
        if (!shuffledItemIds.ContainsKey(itemType) || shuffledItemIds[itemType].Count == 0)
        {
            // The list for a type is rebuilt when the type is new or its ids are exhausted,
            // covering every index in res.lootDescriptions for that type.
            shuffledItemIds[itemType] = ShuffleNumbersToList(res.lootDescriptions[itemType].Count);
        }

        // Taking and removing the head means no id of a type repeats until all of them have been
        // handed out.
        id = shuffledItemIds[itemType][0];
        shuffledItemIds[itemType].RemoveAt(0);
    }

}
