/*
 * An immutable pair of the collider that reported a trigger and the collider it touched.
 */
using UnityEngine;


public class OnTriggerDelegation
{
	public OnTriggerDelegation(Collider2D caller, Collider2D other)
	{
		Caller = caller;
		Other = other;
	}

	public Collider2D Caller
	{
		get;
		private set;
	}
	public Collider2D Other
	{
		get;
		private set;
	}
}
