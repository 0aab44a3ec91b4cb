/*
 * Shows the glossary book with a fade and slide-in. While the tutorial reward is still unclaimed,
 * it counts frames until the scroll passes a set height, then puts the resulting seconds into the
 * reward text. Closing, through "glossary_close", plays the animation in reverse, grants runes and
 * gold if the count finished, and deactivates the object. The close listener exists only while the
 * object is enabled.
 */
using UnityEngine;
using System.Collections;

public class GlossaryHandler : MonoBehaviour
{

    [SerializeField]
    Transform transform_scroll;
    /// <summary>
    /// The off-screen position that the book slides in from and returns to.
    /// </summary>
    Vector3 startPos = new Vector3(-765f,0,0);
    [SerializeField]
    GameObject bg_black;
    [SerializeField]
    GameObject bg_book;
    [SerializeField]GameObject obj_reward;
    [SerializeField]tk2dTextMesh tMesh_descr_reward;
    [SerializeField]
    tk2dBaseSprite sprite_buttonGrab;
    int seconds;
    /// <summary>
    /// Set only when the counter finishes and cleared once paid, so each completed count pays out
    /// once.
    /// </summary>
    bool giveReward = false;
    void OnEnable()
    {
        Messenger.AddListener("glossary_close", glossary_close);
        StartCoroutine(coINI());
    }
    /// <summary>
    /// The reward panel and counter appear only while globalVals.tutorial_rewardTaken is false.
    /// </summary>
    IEnumerator coINI()
    {
        if (!globalVals.tutorial_rewardTaken)
        {
            obj_reward.SetActive(true);
            StartCoroutine(coCounter());
        }
        else
        {
            obj_reward.SetActive(false);
        }
        
        
        
        soundManager.playSound(res.music["scroll"], 1f, 1f, false);
        
        Tween.ChangeAlpha<tk2dBaseSprite>(bg_black, 0f, 0.85f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
        Tween.MoveLerp(bg_book.transform, startPos, new Vector3(0, 0, 0), 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.2f);
    }


    IEnumerator coCounter()
    {
        float milsecs = 0;
        // Counts one per frame. Deactivating the object before the scroll reaches y 8200 stops the
        // coroutine, and the next opening starts again from 0.
        while (transform_scroll.localPosition.y < 8200f)
        {
                milsecs+=1f;

            yield return 0;
        }
        // Divides the frame count by 60 and rounds; for example, 1800 frames gives 30.
        seconds = Mathf.RoundToInt(milsecs / 60);

        string t = res.localization["glossary"]["reward_text"];
        // The localized reward text must contain "#val" for the number to appear.
        string tReplace = t.Replace("#val", seconds.ToString());
        tMesh_descr_reward.text = tReplace;
        tMesh_descr_reward.maxChars = tMesh_descr_reward.text.Length;
        tMesh_descr_reward.Commit();

        giveReward = true;
        // The reward is marked as taken as soon as the count ends, before the glossary is closed.
        globalVals.tutorial_rewardTaken = true;
    }
    void OnDisable()
    {
        Messenger.RemoveListener("glossary_close", glossary_close);
    }

    void glossary_grabReward()
    {

    }

    void glossary_close()
    {
        StartCoroutine(coEnd());
    }
    /// <summary>
    /// Both tweens start together; the object is deactivated after a 0.25-second wait, once the
    /// 0.2-second slide has finished.
    /// </summary>
    IEnumerator coEnd()
    {
        
        Tween.ChangeAlpha<tk2dBaseSprite>(bg_black, 0.85f, 0f, 0.3f, null, EasingType.Sine, Easing.EaseOut);
        Tween.MoveLerp(bg_book.transform, bg_book.transform.localPosition, startPos, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.25f);

        if (giveReward)
        {
            // Adds 5 saveRunes and 250 gold. The gold coroutine runs on gameState.Instance because
            // this object is deactivated straight afterwards.
            guiController.Instance.AddIndicatorToQueue("saveRunes", 5, resIndicator.TYPE.saveRunes);
            gameState.Instance.StartCoroutine(guiController.Instance.AddGold(250, 0.7f));
            giveReward = false;
        }

        gameObject.SetActive(false);
    }
}
