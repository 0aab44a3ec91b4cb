/*
 * Base for menu objects: Awake and Start forward to the overridable childAwake and childStart, and
 * while enabled the menu listens for the message named by endActionID, which defaults to exitMenu.
 * Exiting removes the big black field through guiController and destroys the menu object.
 */
using UnityEngine;
using System.Collections;

public class base_menu : MonoBehaviour {



    public string endActionID = "exitMenu";
    public int gameLayer = 1;


    private const int OFFSET_X = 320;
    private const int START_Y = 1100;
    private const int END_Y = 480;
	// Use this for initialization
	void Awake () {
       
        childAwake();

    }

    public IEnumerator Start()
    {
       
        childStart();
        yield return 0;
    }
    public virtual void childAwake() {
    }

    public virtual void childStart() {
    }
    public virtual void OnEnable(){

		Messenger.AddListener (endActionID, exitMenu);
    }

    public virtual void OnDisable() {
        Messenger.RemoveListener(endActionID, exitMenu);
    }

    public virtual void exitMenu() {
        if (gameObject != null ) {
            guiController.Instance.DeleteBigBlackField();
            Destroy(gameObject);

        }
    }

    public IEnumerator coExitMenu() {
        guiController.Instance.DeleteBigBlackField();
        // Waits one frame between removing the field and destroying the menu.
        yield return 0;
        Destroy(gameObject);


    }



}
