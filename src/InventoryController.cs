/*
 * Keeps the hero's inventory slots, answers whether an item type or item id can be added, and runs
 * the flow where an item is used on a monster the player taps. OnEnable registers the component as
 * the static Instance and subscribes to "ClickInventory" and "ChooseEnemy". OnDisable clears the
 * Instance and unsubscribes. A "ChooseEnemy" message starts coChooseEnemy, which blocks global
 * taps, fades in a tip, darkens the camera and moves the current floor's monsters to their
 * selected positions. It then hands off to coChoose, which waits for a tap and raycasts it to
 * either apply the item to a monster block or cancel. Both outcomes go through finishAction, which
 * reverts the visuals and schedules EndFinishing to clear the shared flags 0.15 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InventoryController : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable and set back to null in OnDisable, so it is null while this component
    /// is disabled.
    /// </summary>
    public static InventoryController Instance;

    /// <summary>
    /// Every lookup uses List.Find, so the first matching slot in list order wins; an empty slot
    /// search returns the lowest-index empty slot.
    /// </summary>
    public List<ButtonInventory> inventory_items = new List<ButtonInventory>();

    [SerializeField]
    private GameObject obj_inventory;

    [SerializeField]
    private GameObject chooseTargetTip;
    /// <summary>
    /// Re-entry guard for target choosing: set in coChooseEnemy and cleared by EndFinishing or at
    /// the end of coChoose's loop; while it is true a new ChooseEnemy request exits at once.
    /// </summary>
    public bool choosingTarget = false;

    [SerializeField]
    private BoxCollider extraCollider;

    void OnEnable()
    {
        Instance = this;

        Messenger.AddListener<ButtonInventory>("ClickInventory", ClickInventory);
        Messenger.AddListener<Action<ItemSpoil>, ButtonInventory>("ChooseEnemy", ChooseEnemy);

    }

    void OnDisable()
    {

        Instance = null;

        Messenger.RemoveListener<ButtonInventory>("ClickInventory", ClickInventory);
        Messenger.RemoveListener<Action<ItemSpoil>, ButtonInventory>("ChooseEnemy", ChooseEnemy);
    }

    /// <summary>
    /// Returns true when a filled slot already holds an item of this type, meaning a new one should
    /// be refused. Misc items never conflict. A held shield always blocks. A held weapon blocks
    /// unless the hero has an activated perk_dualweapons perk, in which case the result is false.
    /// Any other held type returns true with no notice. A notice is queued only when sendInfo is
    /// true.
    /// </summary>
    public bool checkForTheSameType(ITEMTYPE type, bool sendInfo = true)
    {
        bool _val = false;
        if (type == ITEMTYPE.misc) return false;

        // isEmpty is tested first, so child_objLoot is only dereferenced on filled slots.
        ButtonInventory _check = inventory_items.Find(item => !item.isEmpty && item.child_objLoot.ref_item.item_type == type);

        if (_check != null)
        {
            _val = true;
            if (type == ITEMTYPE.shield)
            {
                if (sendInfo)
                    guiController.Instance.AddMenuToQueue("notify_notEnoughShield");
            }
            else if (type == ITEMTYPE.weapon)
            {
                BasePerk _checkPerk = HeroClass.Instance.activatedPerks.Find(item => item.stateType == STATETYPE.perk_dualweapons);
                if (_checkPerk == null)
                {
                    if (sendInfo)
                        guiController.Instance.AddMenuToQueue("notify_notEnoughWeapon");
                }
                else
                    _val = false;
            }
                
        }

        return _val;
    }

    /// <summary>
    /// Returns the first empty slot, or null when every slot is full. For any type other than misc
    /// it also returns null when a slot already holds that type. Example: with slots [weapon,
    /// empty], asking for a weapon gives null and asking for misc gives the second slot.
    /// </summary>
    public ButtonInventory CheckInventoryPlace(ITEMTYPE type)
    {
        ButtonInventory _free = inventory_items.Find(item =>
        {
            bool _empty = true;
            return item.isEmpty == _empty;
        });

        // This type match tests child_objLoot for null rather than the isEmpty flag used by
        // checkForTheSameType.
        ButtonInventory _sameType = inventory_items.Find(item => item.child_objLoot != null && item.child_objLoot.ref_item.item_type == type);

        if (type != ITEMTYPE.misc)
        {

            if (_sameType != null)
                return null;

        }

        return _free;

    }

    /// <summary>
    /// True when any slot holds loot whose lootID equals idItem exactly.
    /// </summary>
    public bool CheckSameItem(string idItem)
    {

        ButtonInventory _check = inventory_items.Find(item => item.child_objLoot != null && item.child_objLoot.ref_item.lootID == idItem);

        if (_check == null)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Returns the first empty slot, or null when none, with no type restriction; the ref flag is
    /// left as the caller passed it.
    /// </summary>
    public ButtonInventory CheckInventoryPlace(ITEMTYPE type, ref bool isSameType)
    {
        ButtonInventory _free = inventory_items.Find(item =>
        {
            bool _empty = true;
            return item.isEmpty == _empty;
        });

        ButtonInventory _sameType = inventory_items.Find(item => item.child_objLoot != null && item.child_objLoot.ref_item.item_type == type);

        return _free;

    }

    /// <summary>
    /// Order matters here. slot1Item goes back to the chest before slot0Item takes its button, and
    /// then chestItem moves into slot 0. So inventory_items must have at least one entry.
    /// </summary>
    public void ChangePlaces(ObjIcon slot0Item, ObjIcon slot1Item, ObjIcon chestItem, Chest _chest)
    {

        // Runs only when both slot icons still have GameObjects; otherwise nothing moves.
        if (slot1Item.gameObject != null && slot0Item.gameObject != null)
        {
            slot1Item.SwipeFromInventory(_chest);
            slot1Item.parentButton.GrabItem(slot0Item.gameObject, true);
            chestItem.SwipeToInventory(this.inventory_items[0]);
        }


    }

    /// <summary>
    /// Taps on empty slots are ignored. For a filled slot, the inventory panel is shown first and
    /// then the same button is broadcast so listeners can display its item.
    /// </summary>
    void ClickInventory(ButtonInventory button)
    {
        if (button.child_objLoot == null) return;
        obj_inventory.SetActive(true);
        Messenger.Broadcast<ButtonInventory>("showInventoryItem", button);
    }

    void ChooseEnemy(Action<ItemSpoil> action, ButtonInventory button)
    {
        StartCoroutine(coChooseEnemy(action, button));
    }

    /// <summary>
    /// Sets the global tap block before anything else, so no other tap handler reacts while the tip
    /// fades in and monsters move. The 0.24 s wait outlasts the 0.15 s tip fade before coChoose
    /// starts reading taps.
    /// </summary>
    IEnumerator coChooseEnemy(Action<ItemSpoil> action, ButtonInventory button)
    {
        if (choosingTarget)
            yield break;
        globalVals.notAllowedToTapGlobal = true;

        choosingTarget = true;
        extraCollider.enabled = true;

        Tween.ChangeAlpha<tk2dTextMesh>(guiController.Instance.chooseTargetTip, 0, 1, 0.15f, null, EasingType.Sine, Easing.EaseOut);
        cameraScript.Instance.AddBlack(0.4f, 0.2f, 0);

        // Monsters of the current floor are moved to selectedPos; each path in coChoose that calls
        // finishAction puts them back at startPos.
        foreach (monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
        {
            m.gameObject.transform.position = m.selectedPos;
        }

        yield return new WaitForSeconds(0.24f);

        StartCoroutine(coChoose(action, button));

    }

    /// <summary>
    /// With an action, it calls the action with the slot's item before removing that item from the
    /// inventory, so button must be non-null in that case. With no arguments it is a cancel: only
    /// the tip and darkening are faded back.
    /// </summary>
    void finishAction(Action<ItemSpoil> action = null, ButtonInventory button = null)
    {
        if (action != null)
        {
            action(button.child_objLoot.ref_item);
            button.child_objLoot.removeFromInventory();
        }

        Tween.ChangeAlpha<tk2dTextMesh>(guiController.Instance.chooseTargetTip, guiController.Instance.chooseTargetTip.GetComponent<tk2dTextMesh>().color.a, 0, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        cameraScript.Instance.RemoveBlack(0.4f, 0.1f, 25);

        // The flag reset is delayed 0.15 s so the 0.1 s closing fades finish before taps are
        // allowed again.
        Invoke("EndFinishing", 0.15f);
    }

    void EndFinishing()
    {
        extraCollider.enabled = false;
        globalVals.notAllowedToTapGlobal = false;
        choosingTarget = false;
    }

    /// <summary>
    /// The initial 0.1 s wait means only presses after that delay are read. The loop then polls
    /// once per frame until a press ends it.
    /// </summary>
    IEnumerator coChoose(Action<ItemSpoil> action, ButtonInventory button)
    {
        bool clicked = false;

        yield return new WaitForSeconds(0.1f);
        while (!clicked)
        {

            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {

                    string name = hit.collider.gameObject.name;

                    // A hit on any collider whose name lacks "dBlock_" cancels: finishAction with
                    // no item and monsters returned to startPos.
                    if (!returnBlockName(name))
                    {
                        clicked = true;
                        finishAction();

                        foreach (monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
                        {
                            m.gameObject.transform.position = m.startPos;
                        }

                        yield break;
                    }

                    // Block colliders are named "dBlock_<id>"; the text after the first underscore
                    // is parsed as the block key for the current floor, e.g. "dBlock_12" gives 12.
                    // Convert.ToInt32 throws if that part is not a number.
                    string[] _tempString = name.Split('_');
                    int blockID = Convert.ToInt32(_tempString[1]);

                    block selectedBlock = gameController.Instance.dGenerator.dungeonBlocksDict[gameController.Instance.currentFLoor][blockID];

                    // Only monster, boss and key blocks can be targets; every other block type
                    // cancels below.
                    if (selectedBlock.blockType == block.BLOCKTYPE.monster || selectedBlock.blockType == block.BLOCKTYPE.boss || selectedBlock.blockType == block.BLOCKTYPE.key)
                    {

                        if (selectedBlock.blockObject != null)
                        {
                            // When openAction equals free, nothing happens and the loop keeps
                            // waiting for another tap. Otherwise tempInstance is set before the
                            // action runs.
                            if (selectedBlock.openAction != selectedBlock.free)
                            {

                                MonsterClass.tempInstance = selectedBlock.blockObject.GetComponent<monsterPrefab>().MonsterClass;

                                finishAction(action, button);
                                yield return new WaitForSeconds(0.1f);

                                foreach (monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
                                {
                                    m.gameObject.transform.position = m.startPos;
                                }

                                yield break;
                            }
                        }
                        else
                        {
                            // The block has no object to target, so the choice is cancelled.
                            clicked = true;
                            finishAction();
                            yield return new WaitForSeconds(0.1f);

                            foreach (monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
                            {
                                m.gameObject.transform.position = m.startPos;
                            }

                            yield break;
                        }
                    
                    }
                    else
                    {
                        // Any non-target block type cancels the choice.
                        clicked = true;
                        finishAction();
                        yield return new WaitForSeconds(0.1f);

                        foreach (monsterPrefab m in gameVals.Instance.mPrefabs[gameController.Instance.currentFLoor])
                        {
                            m.gameObject.transform.position = m.startPos;
                        }

                        yield break;
                    }
                }
                else
                {
                    // A tap that hits no collider ends the loop without calling finishAction; only
                    // choosingTarget is cleared after the loop.
                    clicked = true;
                }   
            }

            yield return 0;
        }

        choosingTarget = false;
    }

    /// <summary>
    /// True when "dBlock_" appears anywhere in the name, not only at its start.
    /// </summary>
    bool returnBlockName(string name)
    {
        if (!name.Contains("dBlock_"))
            return false;

        return true;

    }
}
