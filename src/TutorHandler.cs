/*
 * Tutorial hint bubbles. Each bubble is registered by tutID in the static alltutors map and in
 * gameState's temp_pointersObj. A bubble is built either from the scene, with preCreated set in
 * Awake, or through INI or INI_rot, which set the text, play a sound and can attach an arrow.
 * After a 0.25 second start delay, every mouse press calls act. End clears act and plays the
 * closing animation, which unregisters the bubble, runs endAction and destroys it. OnDisable also
 * unregisters it and destroys it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TutorHandler : MonoBehaviour 
{
    [SerializeField]private Vector3 pos;
    [SerializeField] private bool preCreated;

    [SerializeField] private textHandler tMesh_text;
    public Action act;
    [SerializeField] private string tutID;

    public Action endAction;

    bool is_allowed = false;

    public static Dictionary<string, TutorHandler> alltutors = new Dictionary<string,TutorHandler>();
    void Awake()
    {
        // A pre-placed bubble takes z = -10 and closes itself on the first click. It goes into
        // temp_pointersObj but not into alltutors.
        if (preCreated)
        {
            transform.position = new Vector3(pos.x, pos.y, -10f);
            act = End;
            gameState.Instance.temp_pointersObj.Add(tutID, gameObject);
            StartCoroutine(coShow());
        }
    }
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.25f);
        // The delay stops the click that spawned the bubble from triggering act at once.
        is_allowed = true;
    }

	public void INI (string txtID, string tutID, Action act = null , bool createArrow = false, Vector3 ArrowPos = default(Vector3), Vector3 ArrowAng = default(Vector3)) 
    {
        this.act = act;
        this.tutID = tutID;

        tMesh_text.SetText(txtID);

        // Registration uses tutID as the key, so each active bubble needs its own tutID;
        // alltutors.Add below throws on a duplicate key.
        gameState.Instance.temp_pointersObj.Add(tutID, gameObject);

        soundManager.playSound((AudioClip)Resources.Load("sounds/notificatio_learning"), 0.8f, 1f);

        // Стрелка
        if (createArrow)
        {
            GameObject arrow = Instantiate((GameObject)Resources.Load("prefabs/arrow_prefab"), ArrowPos, Quaternion.Euler(ArrowAng)) as GameObject;
            arrow.transform.parent = transform;
            arrow.transform.localScale = new Vector3(1, 1, 1);
            // Moves the arrow 25 units toward the camera relative to the bubble so it draws on
            // top.
            arrow.transform.localPosition = ArrowPos - new Vector3(0, 0, 25f);
        }

        alltutors.Add(tutID, this);
        StartCoroutine(coShow());
	}
    public void INI_rot(string txtID, string tutID, Action act = null, bool createArrow = false, Vector3 ArrowPos = default(Vector3), Vector3 ArrowAng = default(Vector3))
    {
        this.act = act;
        this.tutID = tutID;

        tMesh_text.SetText(txtID);

        gameState.Instance.temp_pointersObj.Add(tutID, gameObject);

        soundManager.playSound((AudioClip)Resources.Load("sounds/notificatio_learning"), 0.8f, 1f);
        // Стрелка
        if (createArrow)
        {
            GameObject arrow = Instantiate((GameObject)Resources.Load("prefabs/arrow_prefab"), ArrowPos, Quaternion.identity) as GameObject;
            arrow.transform.parent = transform;
            arrow.transform.localScale = new Vector3(1, 1, 1);
            arrow.transform.localPosition = ArrowPos - new Vector3(0, 0, 40f);

            // Here ArrowAng is a world point, not Euler angles: the arrow is turned to point along
            // the line from that point toward itself.
            var dir = arrow.transform.position - ArrowAng;
            Quaternion q = Quaternion.LookRotation(dir, Vector3.forward);
            // Zeroing x and y leaves only the z and w components, which limits the arrow's turn to
            // the z axis.
            q.x = 0;
            q.y = 0;
            arrow.transform.rotation = q;
        }

        alltutors.Add(tutID, this);
        StartCoroutine(coShow());

    }
    public void ChangeText(string txtID)
    {
        tMesh_text.SetText(txtID);
    }

    void OnDisable()
    {
        alltutors.Remove(tutID);
        if (gameState.Instance.temp_pointersObj.ContainsKey(tutID))
            gameState.Instance.temp_pointersObj.Remove(tutID);
        Destroy(gameObject);
    }

    public void End()
    {
        // Clearing act first means no further click can call it during the closing animation.
        act = null;
        StartCoroutine(coEnd());
    }


    private IEnumerator coShow()
    {
        Tween.Scale(gameObject, 0f, 1.15f, 0.2f, null, EasingType.Sine, Easing.EaseOut);
        yield return new WaitForSeconds(0.2f);
        Tween.Scale(gameObject, 1.15f, 1f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
        yield return new WaitForSeconds(1f);
    }
    private IEnumerator coEnd()
    {
        Tween.Scale(gameObject, 1f, 0f, 0.1f, null, EasingType.Sine, Easing.EaseIn);
		yield return new WaitForSeconds(0.11f);

        // The key is removed only if present, because OnDisable may already have removed it.
        if(gameState.Instance.temp_pointersObj.ContainsKey(tutID))
            gameState.Instance.temp_pointersObj.Remove(tutID);

        if (endAction != null)
            endAction();
        Destroy(gameObject);
    }

    void Update()
    {
        // Every mouse press anywhere calls act while it is set, not just presses on the bubble.
        if (Input.GetMouseButtonDown(0) && is_allowed && act != null)
            act();
    }
}
