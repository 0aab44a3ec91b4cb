/*
 * Shows a popup for gameVals.Instance.selectedIdol, with its localized name, description and bomb
 * price, and spawns a bomb indicator. It blocks card selection and sets gameLayer to 1 while open.
 * A press outside the mask, or "menu_idolDescription_exit", fades the popup and destroys it.
 * "menu_idolDescription_use" does the same after spending one bomb and destroying the idol.
 * OnDisable unsubscribes and clears the selected idol and the card block.
 */
using UnityEngine;

public class menu_idolDescription : MonoBehaviour {
	public tk2dTextMesh txt_name;
	public tk2dTextMesh txt_Description;
	public tk2dTextMesh txt_price;
	public tk2dSprite idolIcon;
	public LayerMask mask;
	public button_sprite btn_use;

	public resIndicator rIndicator;

	/// <summary>
	/// The cost in bombs. With 0 bombs, 1 &gt; 0 makes the use button inactive.
	/// </summary>
	private int price = 1;

	private void OnEnable () {
		gameVals.Instance.notAllowCardSelection = true;
	}

	void Start () {
		guiController.Instance.AddBigBlackField();
		Messenger.AddListener("menu_idolDescription_exit", closeMenuStart);
		Messenger.AddListener("menu_idolDescription_use", closeMenuUse);
		ini(gameVals.Instance.selectedIdol);
	}

	void ini (idol selectedIdol) {
		idolIcon.SetSprite(selectedIdol.selfSprite.spriteId);
		// An idol type not listed here keeps the texts' previous contents.
		switch (selectedIdol.idolType) {
			case idol.IDOLTYPE.attack:
			{
				txt_Description.text = res.localization["IDOLS"]["attack"];
				txt_name.text = res.localization["IDOLS"]["attack_name"];
				break;
			}
			case idol.IDOLTYPE.heal:{
				txt_Description.text = res.localization["IDOLS"]["heal"];
				txt_name.text = res.localization["IDOLS"]["heal_name"];
				break;
			}
			case idol.IDOLTYPE.randomTrap: {
				txt_Description.text = res.localization["IDOLS"]["randomTrap"];
				txt_name.text = res.localization["IDOLS"]["randomTrap_name"];
				break;
			}
			case idol.IDOLTYPE.shield: {
				txt_Description.text = res.localization["IDOLS"]["shield"];
				txt_name.text = res.localization["IDOLS"]["shield_name"];
				break;
			}
		}
		txt_Description.maxChars = txt_Description.text.Length;
		txt_name.maxChars = txt_name.text.Length;
		txt_price.text = price.ToString();
		txt_Description.Commit();
		txt_name.Commit();
		txt_price.Commit();

		if (price > gameController.Instance.gVals.bombs) {
			btn_use.inactive = true;
		}
		gameObject.transform.position = new Vector3(320, 600, -10);
		gameState.Instance.gameLayer = 1;

		// The indicator comes from the "resIndicator" pool and starts showing a bomb change of 0.
		GameObject rInd = res.pools["resIndicator"].Spawn(new Vector3(-290f,860,-10f),Quaternion.identity);
		rIndicator = rInd.GetComponent<resIndicator>();
		rIndicator.updateVals(0,false, resIndicator.TYPE.bombs);
		rIndicator.showcase = true;

	}
	void OnDisable () {
		Messenger.RemoveListener("menu_idolDescription_exit", closeMenuStart);
		Messenger.RemoveListener("menu_idolDescription_use", closeMenuUse);

		gameVals.Instance.selectedIdol = null;
		gameVals.Instance.notAllowCardSelection = false;
	}
	public void closeMenuUse() {
		StartCoroutine(animation.Play("fadeMenu", closeMenu_use));
	}

	/// <summary>
	/// Reads selectedIdol before Destroy, because OnDisable sets it to null as the object goes
	/// away.
	/// </summary>
	void closeMenu_use() {
		guiController.Instance.DeleteBigBlackField();
		rIndicator.updateVals(-1,true, resIndicator.TYPE.bombs);
		gameVals.Instance.selectedIdol.DestroyIdol();
		rIndicator.back(false);
		gameState.Instance.gameLayer = 0;
        Object.Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// Any press that hits nothing on the mask layers counts as tapping outside the popup and
		// closes it.
		if (Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (!Physics.Raycast(ray, out hit, float.PositiveInfinity, mask)) {
				closeMenuStart();
			}
		}
	}

	public void closeMenuStart() {
		// The black field and indicator go away at once, while gameLayer returns to 0 only after
		// the fade finishes.
		guiController.Instance.DeleteBigBlackField();
		rIndicator.back(false);
		StartCoroutine(animation.Play("fadeMenu", closeMenu_end));
	}

	void closeMenu_end() {
		gameState.Instance.gameLayer = 0;
        Object.Destroy(gameObject);
	}
}
