using UnityEngine;

/// <summary>
/// The map's dungeon preparation menu: its quest/tavern page, the forward and back buttons whose
/// actions the pages set, and the gate doors that close over the map when a run starts.
/// </summary>
public class menu_preperation : MonoBehaviour
{
	public static menu_preperation Instance;

	public GameObject gameDoors;
	public GameObject menu_quest;
	public base_button btnForward;
	public base_button btnBack;

	void Awake()
	{
		Instance = this;
	}
}
