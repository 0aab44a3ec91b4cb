/*
 * Declares the partial move_to_target fields: public movement settings and private starting state.
 */
using UnityEngine;

public partial class move_to_target
{
	public float speedMove;
	public Vector3 targetPos;
	public float waiting;
	public bool once;
	public bool once2;
	private Vector3 startPos;
	private float startTime;
	private Transform myTransform;
}
