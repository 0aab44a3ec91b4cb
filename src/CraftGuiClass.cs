/*
 * Shows or hides five guide-line objects of the craft screen, one for each CRAFTLINES value. The
 * singleton is found on first access under "preparationMenu/craft" and then kept in the static
 * field. ActivateLine and DeactivateLine each change one line, and DeactivateAllLines clears all
 * five.
 */
using UnityEngine;

public class CraftGuiClass : MonoBehaviour
{
	//Singleton
	public static CraftGuiClass instance;
	public GameObject line_inhibitor;
	public GameObject line_component1;
	public GameObject line_component2;
	public GameObject line_component3;
	public GameObject line_gold;

	public static CraftGuiClass Instance
	{
		get
		{
			// The lookup runs only while instance is null, so an object with that path must exist
			// the first time Instance is read.
			if (instance == null)
				instance = GameObject.Find ("preparationMenu/craft").GetComponent<CraftGuiClass> ();
			
			return instance;
		}
	}


	public void DeactivateAllLines ()
	{
		line_inhibitor.SetActive (false);
		line_component1.SetActive (false);
		line_component2.SetActive (false);
		line_component3.SetActive (false);
		line_gold.SetActive (false);
	}



	void Awake ()
	{
	}

	void OnEnable ()
	{
	}



	public void ActivateLine (CRAFTLINES craftLineType)
	{
		// A value that matches none of the five cases changes nothing.
		switch (craftLineType) {
			
        case CRAFTLINES.inhibitor :
                line_inhibitor.SetActive(true);
                break;

            case CRAFTLINES.component1 :
                line_component1.SetActive(true);
                break;

            case CRAFTLINES.component2 :
                line_component2.SetActive(true);
                break;

            case CRAFTLINES.component3 :
                line_component3.SetActive(true);
                break;

		case CRAFTLINES.gold :
			line_gold.SetActive (true);
			break;
			
        }
	}






	public void DeactivateLine (CRAFTLINES craftLineType)
	{
		switch (craftLineType) {

        case CRAFTLINES.inhibitor :
                line_inhibitor.SetActive(false);
                break;

            case CRAFTLINES.component1 :
                line_component1.SetActive(false);
                break;

            case CRAFTLINES.component2 :
                line_component2.SetActive(false);
                break;

            case CRAFTLINES.component3 :
                line_component3.SetActive(false);
                break;

		case CRAFTLINES.gold :
			line_gold.SetActive (false);
			break;
        }
	}




}
