/*
 * Runs the credits screen. On enable it subscribes to Messenger events for opening external web
 * pages and for exiting, and starts a coroutine that scrolls the credit bar upward. Exiting hides
 * this object and shows the options object. checkPress treats a short press-and-release as a tap
 * and raycasts for credit buttons.
 */
using UnityEngine;
using System.Collections;

public class creditBars : MonoBehaviour
{
	[SerializeField]GameObject options;
	[SerializeField]Transform bar;
	
	bool pressHolder=false;
	
	Vector2 posTap_down=new Vector2(0,0);
	
	
	#region INI==================================================================
	void OnEnable()
	{
		Messenger.AddListener("open_toolkit", open_toolkit);
		Messenger.AddListener("open_unity3d", open_unity3d);
		Messenger.AddListener("open_dravolor", open_dravolor);
		Messenger.AddListener("open_norvenex", open_norvenex);
		Messenger.AddListener("open_prime", open_prime);
		Messenger.AddListener("exit_credits", exit_credits);
	
		StartCoroutine(coMove());
	}
	
	
	// Unsubscribe on disable
	void OnDisable()
	{
		Messenger.RemoveListener("open_toolkit", open_toolkit);
		Messenger.RemoveListener("open_unity3d", open_unity3d);
		Messenger.RemoveListener("open_dravolor", open_dravolor);
		Messenger.RemoveListener("open_norvenex", open_norvenex);
		Messenger.RemoveListener("open_prime", open_prime);
		Messenger.RemoveListener("exit_credits", exit_credits);
	}
	#endregion
	
	#region move==================================================================	
	IEnumerator coMove()
	{
		while(true)
		{
			if(Input.GetMouseButton(0))
			{}
			else
			{
				// Scrolls 10 units per second only while the mouse button is not held. Going from
				// the clamp floor of -500 to the ceiling of 1285 takes about 178.5 s.
				bar.Translate(0, 10*Time.deltaTime, 0);
			}
			bar.localPosition=new Vector3(bar.localPosition.x, Mathf.Clamp(bar.localPosition.y, -500, 1285), bar.localPosition.z);
			
			yield return null;
		}
	}
	#endregion
	
	#region open_links
	/// <summary>
	/// Each open_ handler opens a fixed web page through Application.OpenURL when its Messenger
	/// event fires.
	/// </summary>
	void open_toolkit()
	{
		Application.OpenURL("http://2dtoolkit.com/");
	}
	
	void open_unity3d()
	{
		Application.OpenURL("http://unity3d.com/");
	}
	
	void open_dravolor()
	{
		Application.OpenURL("http://dravolor.example/");
	}
	
	void open_norvenex()
	{
		Application.OpenURL("http://www.norvenex.example/");
	}
	
	void open_prime()
	{
		Application.OpenURL("http://prime31.com/");
	}
	#endregion
	
	#region exit_button
	void exit_credits()
	{
		gameObject.SetActive(false);
		options.SetActive(true);
	}
	#endregion
	
	#region check_press==================================================================
	void Update()
	{
	}
	
	void checkPress()
	{
		if(Input.GetMouseButtonDown(0))
			posTap_down=Input.mousePosition;
		
		if(Input.GetMouseButtonUp(0))
		{
			Vector2 posTap=Input.mousePosition;
			
			// Counts as a tap only if the release is within about 14 pixels of the press, since
			// 200 is the squared distance.
			if(Vector2.SqrMagnitude(posTap_down-posTap)<200)
			{
				Ray ray=Camera.main.ScreenPointToRay(posTap);
				RaycastHit hitInfo;	
				if(Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
				{
					if(gameState.Instance.gameLayer==1 && !pressHolder && !globalVals.notAllowedToTapGlobal)
					if(hitInfo.collider.CompareTag("creditsBtn"))
					{
						hitInfo.collider.GetComponent<button_scale>().click();
						// pressHolder blocks further clicks for 0.15 s until UnHoldPress clears
						// it.
						pressHolder=true;
						Invoke("UnHoldPress", 0.15f);
					}
				}
			}
		}
	}
	
	void UnHoldPress()
	{
		pressHolder=false;
	}
	#endregion
}
