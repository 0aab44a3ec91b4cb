/*
 * Turns a tk2d UI press or click into a named Messenger broadcast. A short lockout blocks repeat
 * taps, and an inactive state suppresses the broadcast and is mirrored on an optional
 * ButtonRender.
 */
using UnityEngine;
using System.Collections;

public class ButtonListener : MonoBehaviour {
    public tk2dUIItem uiItem;
    public string ACTION_ID;
	public bool actionOnTap = false;
	public ButtonRender selfRender = null;
	private bool _inactive = false;
	public float timeTillActive = 0.1f;
    private bool allowToTap = true;

    public bool inactive{
		get{return _inactive;}
        set{
			_inactive = value;
			if(selfRender != null)
                selfRender.SetInactive(_inactive);
		} 
	}

    void Awake(){
		if(uiItem == null)
			uiItem = transform.GetComponentInChildren<tk2dUIItem>();
		if(selfRender == null){
			selfRender = transform.GetComponentInChildren<ButtonRender>();
		}


	}

	void OnEnable()
    {
        // Reset here because a coAllow still waiting when the object is deactivated stops there,
        // which would leave the lock set.
        allowToTap = true;
        // OnDisable unsubscribes from the same event by the same test, so actionOnTap must not
        // change while the component is enabled.
        if (!actionOnTap)
            uiItem.OnDown += Clicked;
        else
            uiItem.OnClick += Clicked;
    }

	void Clicked()
    {
        if (!allowToTap)
            return;

        // Later taps are ignored until coAllow clears the lock after timeTillActive seconds.
        allowToTap = false;
        StartCoroutine(coAllow());

        soundManager.playSound((AudioClip)Resources.Load("sounds/click"), 0.7f, 1f, false);

        if (Messenger.eventTable.ContainsKey(ACTION_ID))
			if (!inactive)
				Messenger.Broadcast(ACTION_ID);
    }

    private IEnumerator coAllow()
    {
        yield return new WaitForSeconds(timeTillActive);

        allowToTap = true;
    }
		
	void OnDisable()
    {
        if (!actionOnTap)
			uiItem.OnDown -= Clicked;
		else
			uiItem.OnClick -= Clicked;
    }
}
