/*
 * ScreenBehavior gives access to its screen's state machine. Shake plays a HOTween sequence: a
 * delay, three 0.1-second jumps to random x/y offsets within 10 units, then a return.
 */
using UnityEngine;
using System;
using Engine;
using Holoville.HOTween;

public class ScreenBehavior : MonoBehaviour
{
	protected ScreenStateMachine StateMachine;
	
	public string ScreenType;

	public ScreenStateMachine GetStateMachine()
	{
		return StateMachine;
	}
	
	public void Shake(float delay)
	{
		Sequence seq = new Sequence();
		
		seq.AppendInterval(delay);

		// The start position is captured at call time, so the shake ends there even if the object
		// moves during the delay.
		Vector3 source = transform.position;
		for (int f = 0; f < 3; ++f)
		{
			Vector3 target = UnityEngine.Random.insideUnitSphere;
			target.z = 0;
			target.x *= 10.0f;
			target.y *= 10.0f;

			seq.Append(HOTween.To(transform, 0.1f, new TweenParms()
            	.Prop("position", source + target)));
		}
		
		seq.Append(HOTween.To(transform, 0.1f, new TweenParms()
            .Prop("position", source)));
		
		seq.Play();
	}
}
