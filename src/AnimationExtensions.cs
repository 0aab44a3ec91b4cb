/*
 * Extension coroutines that start a named clip, wait until the Animation stops playing, then run a
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AnimationExtensions
{
	public static IEnumerator Play(this Animation animation, string animationName, Action _action)
	{
		animation.Play(animationName);
		
		// The do-while yields at least one frame before checking isPlaying.
		do 
		{
			yield return null;
		} 
		while (animation.isPlaying);
		
		_action();
	}
	
	public static IEnumerator Play(this Animation animation, string animationName, Action<GameObject> _action)
	{
		animation.Play(animationName);
		
		do 
		{
			yield return null;
		} 
		while (animation.isPlaying);
		
		_action(animation.gameObject);
	}
}
