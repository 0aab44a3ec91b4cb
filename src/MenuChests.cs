/*
 * Opens the chest menu overlay. Awake hides the glow, button and text, attaches the menu to the
 * main camera at local position (320, 480, 20) and starts coStart. coStart raises the shared game
 * layer and gives it to the button, shows the first chestAmount chests closed, fades the
 * background to 0.7 alpha and, after 0.15 s, scales the menu up from zero.
 */
using UnityEngine;
using System.Collections;

public class MenuChests : MonoBehaviour
{
    

    [SerializeField]
    private tk2dTextMesh leibText;

    [SerializeField]
    private GameObject objMenu;

    [SerializeField]
    private GameObject bg;

	[SerializeField]
	private button_scale btn;

    [SerializeField]
    private ParticleSystem glowPS;

    [SerializeField]
    private System.Collections.Generic.List<tk2dSprite> chests = new System.Collections.Generic.List<tk2dSprite>();
	
	void OnEnable () 
	{

        Messenger.AddListener("ChestMenu_close", ChestMenu_close);
	}

	void OnDisable()
	{
        Messenger.RemoveListener("ChestMenu_close", ChestMenu_close);
	}

	void Awake () 
	{
        glowPS.gameObject.SetActiveRecursively(false);
        btn.gameObject.SetActive(false);
        leibText.gameObject.SetActive(false);

        // Parenting to the camera makes the overlay follow camera movement.
        this.gameObject.transform.parent = Camera.main.transform;
        this.gameObject.transform.localPosition = new Vector3(320, 480, 20);

        StartCoroutine(coStart());
	}

	void Start () 
	{
		
	}

    IEnumerator coStart()
    {
        // Raising the layer puts the menu's button on the new topmost layer held by gameState.
        gameState.Instance.gameLayer++;
        btn.button_layer = gameState.Instance.gameLayer;
        // gameVals.Instance.chestAmount must not exceed chests.Count, or the indexer throws.
        for (int i = 0; i < gameVals.Instance.chestAmount; i++)
        {
            chests[i].SetSprite("chestBig_closed");
        }
        Tween.ChangeAlpha<tk2dBaseSprite>(bg, 0, 0.7f, 0.2f, null, EasingType.Sine, Easing.EaseOut);

        yield return new WaitForSeconds(0.15f);

        Tween.Scale<Transform>(objMenu, 0, 1, 0.2f, null, EasingType.Sine, Easing.EaseOut);
    }

    void ChestMenu_close()
    {

    }
}
