/*
 * Forwards this object's 2D trigger enter and exit events to inspector-assigned UnityEvents. Each
 * event passes this object's collider and the other collider as an OnTriggerDelegation.
 */
using UnityEngine;
using UnityEngine.Events;


public class OnTrigger2DDelegator : MonoBehaviour
{
	Collider2D caller;

	[Tooltip("Which function should be called when trigger was entered.")]
	public UnityEvent<OnTriggerDelegation> Enter;

	[Tooltip("Which function should be called when trigger was exited.")]
	public UnityEvent<OnTriggerDelegation> Exit;


	void Awake()
	{
		// Caches the first Collider2D on this object once; every event reports it as Caller.
		caller = gameObject.GetComponent<Collider2D>();
	}


	//function called when hit a trigger
	void OnTriggerEnter2D(Collider2D other)
	{
		Enter.Invoke(new OnTriggerDelegation(caller, other));
	}
	void OnTriggerExit2D(Collider2D other)
	{
		Exit.Invoke(new OnTriggerDelegation(caller, other));
	}
}
