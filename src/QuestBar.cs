/*
 * Shows one quest held in a Hashtable. INI renders an active quest: it parses quest_ID into
 * QUEST_TYPE, sets the reward icon and amount, fills the description's placeholders, moves the bar
 * to layer 1, and shows or hides the reward widgets from the "finished" flag. INI_FINISHED renders
 * a completed quest, moves it to layer 0, marks the hash finished and starts co_show. co_show
 * centres the bar, grants the reward through GlobalGUI, slides the bar away, removes the hash from
 * QuestClass.AvailableQuestList and destroys the bar.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestBar : MonoBehaviour
{
    [SerializeField]
    private QUEST_TYPE quest_type;
    [SerializeField]
    private tk2dSprite icon_rewardSprite;
    [SerializeField]
    private tk2dTextMesh quest_rewardValueText;
    [SerializeField]
    private tk2dTextMesh quest_descriptionText;
    [SerializeField]
    private tk2dTextMesh quest_rewardLeib;
    Hashtable questHash;
    public void INI(Hashtable questHash)
    {
        this.questHash = questHash;
        // Enum.Parse throws if quest_ID does not match a QUEST_TYPE member name.
        quest_type = (QUEST_TYPE)Enum.Parse(typeof(QUEST_TYPE),(string)questHash["quest_ID"]);
        icon_rewardSprite.SetSprite((string)questHash["rewardSpriteID"]);
        quest_rewardValueText.text = questHash["reward_Amount"].ToString();
        quest_rewardValueText.Commit();
        string descr_ID = (string)questHash["description_ID"];
        string description = res.localization["QuestMenu"][descr_ID];
        string description_string = string.Empty;
        switch (quest_type)
        {
            case QUEST_TYPE.kill:
                description_string = description.Replace("@target", res.monsters[((string)questHash["quest_Target"])].accusativeName);
                // "@val" becomes progress such as "3/10" for currentScore 3 and scorer 10. Both
                // keys must hold boxed ints for the casts.
                description_string = description_string.Replace("@val", ((int)questHash["currentScore"]) + "/" + ((int)questHash["scorer"]));
                break;
            case QUEST_TYPE.killAll:
                description_string = description.Replace("@target", res.localization["words"]["monsters"]);
                description_string = description_string.Replace("@val", ((int)questHash["currentScore"]) + "/" + ((int)questHash["scorer"]));
                // Any other quest type leaves description_string empty, so the text shown is
                // empty.
                break;
        }
        // "#white" and "#green" tags become the colour IDs from res.
        description_string = description_string.Replace("#white", res.color_whiteID);
        description_string = description_string.Replace("#green", res.color_greenID);
        quest_descriptionText.text = description_string;
        quest_descriptionText.maxChars = quest_descriptionText.text.Length;
        quest_descriptionText.Commit();
        
        changeMask(1);
        UpdatePrices();

    }

    void UpdatePrices()
    {
        // Unboxing requires "finished" to hold a bool. A missing key yields null, and the cast
        // throws.
        bool isFinished = (bool)questHash["finished"];
        if (isFinished)
        {
            quest_rewardLeib.gameObject.SetActive(false);
            icon_rewardSprite.gameObject.SetActive(false);
            quest_rewardValueText.gameObject.SetActive(false);
        }
        else
        {
            quest_rewardLeib.gameObject.SetActive(true);
            icon_rewardSprite.gameObject.SetActive(true);
            quest_rewardValueText.gameObject.SetActive(true);
        }
    }
    void changeMask(int mask)
    {
        gameObject.layer = mask;
        // Only direct children are relabelled; deeper descendants keep their layer.
        foreach (Transform t in transform)
        {
            t.gameObject.layer = mask;
        }
    }
    public void INI_FINISHED(Hashtable questHash)
    {
        this.questHash = questHash;
        quest_type = (QUEST_TYPE)Enum.Parse(typeof(QUEST_TYPE), (string)questHash["quest_ID"]);
        icon_rewardSprite.SetSprite((string)questHash["rewardSpriteID"]);
        int amount = (int)questHash["reward_Amount"];
        quest_rewardValueText.text = amount.ToString();
        quest_rewardValueText.Commit();

        string descr = string.Empty;
        switch (quest_type)
        {
            // kill leaves descr empty and the icon scale unchanged.
            case QUEST_TYPE.kill:
                break;

            case QUEST_TYPE.killAll:
                icon_rewardSprite.scale = new Vector3(0.7f, 0.7f, 1);
                descr = res.localization["QuestMenu"]["Leib_KillMonsters"];
                break;
            case QUEST_TYPE.killBoss:
                icon_rewardSprite.scale = new Vector3(1f, 1f, 1);
                descr = res.localization["QuestMenu"]["Leib_KillBoss"];
                break;
            case QUEST_TYPE.CollectReagents:
                icon_rewardSprite.scale = new Vector3(1f, 1f, 1);
                descr = res.localization["QuestMenu"]["Leib_CollectReagents"];
                break;
        }
        quest_descriptionText.text = descr;
        quest_descriptionText.maxChars = quest_descriptionText.text.Length;
        quest_descriptionText.Commit();

        changeMask(0);
        // Marking the shared hash finished means a later INI on it hides the reward widgets.
        questHash["finished"] = true;
        StartCoroutine(co_show());
    }
    /// <summary>
    /// Moves to the centre over 0.5 s, waits 1 s, grants reward_Amount of reward_ID, waits 1.2 s,
    /// drops to y -100 over 0.2 s, waits 0.2 s, then removes the quest and destroys the bar, about
    /// 2.4 s in total.
    /// </summary>
    IEnumerator co_show()
    {
        Tween.MoveLerp(transform, transform.position, new Vector3(320, 320, transform.position.z), 0.5f, null, EasingType.Quadratic, Easing.EaseOut);
        yield return new WaitForSeconds(1f);
        string id = (string)questHash["reward_ID"];
        int amount =(int)questHash["reward_Amount"];
        GlobalGUI.Instance.ChangeValue(id, amount);
        yield return new WaitForSeconds(1.2f);
        Tween.MoveLerp(transform, transform.position, new Vector3(320, -100, transform.position.z), 0.2f, null, EasingType.Quadratic, Easing.EaseOut);
        yield return new WaitForSeconds(0.2f);
        QuestClass.AvailableQuestList.Remove(questHash);
        Destroy(gameObject);
    }
}
