/*
 * Rebuilds the object's tk2dBaseSprite every frame.
 */
using UnityEngine;

public class SpriteUpdate : MonoBehaviour
{
	[SerializeField]tk2dBaseSprite selfSprite;
	
	void Awake()
	{
		selfSprite=GetComponent<tk2dBaseSprite>();
	}

	void Update()
	{
		selfSprite.Build();
	}
}
