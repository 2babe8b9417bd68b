/*
 * Provides coroutine helpers that either delay an action or repeat it for a span of time. Callers
 * must pass the returned IEnumerator to StartCoroutine. Every helper counts down with scaled
 * Time.deltaTime and yields WaitForEndOfFrame, so a timeScale of 0 stalls the countdown.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public static class Coroutines
{
	
	#region Actions_With_Delay

	/// <summary>
	/// Invokes the action with delay.
	/// </summary>
	/// <returns>The action with delay.</returns>
	/// <param name="time">Time.</param>
	/// <param name="action">Action.</param>
	public static IEnumerator InvokeActionWithDelay(float time,UnityAction action){

		// The countdown takes whole frames. At 60 fps, a time of 0.5 yields about 30 times. A time
		// of zero or less skips the loop, so the action fires during the first step.
		while (time > 0) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		action.Invoke ();
	}

	/// <summary>
	/// Invokes the actions with delay.
	/// </summary>
	/// <returns>The actions with delay.</returns>
	/// <param name="time">Time.</param>
	/// <param name="actions">Actions.</param>
	public static IEnumerator InvokeActionsWithDelay(float time,UnityAction[] actions){
		
		while (time > 0) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// Actions run in array order, all in the same frame after the delay.
		foreach (UnityAction u in actions) {
			u.Invoke();
		}
	}

	//actions with parameters
	public static IEnumerator InvokeActionWithDelay_ONE_PARAMETER(float time,UnityAction<object> action, object param1){

		while (time > 0) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		action.Invoke (param1);
	}

	public static IEnumerator InvokeActionWithDelay_TWO_PARAMETER(float time,UnityAction<object,object> action, object param1, object param2){

		while (time > 0) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		action.Invoke (param1,param2);
	}

	public static IEnumerator InvokeActionWithDelay_THREE_PARAMETER(float time,UnityAction<object,object,object> action, object param1, object param2, object param3){

		while (time > 0) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}


		action.Invoke (param1,param2,param3);
	}

	public static IEnumerator InvokeActionWithDelay_FOUR_PARAMETER(float time,UnityAction<object,object,object,object> action, object param1, object param2, object param3, object param4){

		while (time > 0) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		action.Invoke (param1,param2,param3,param4);
	}

	#endregion
	#region ActionWhileTime

	public static IEnumerator InvokeActionWhileTime(float time,UnityAction action){
		
		// Invokes before decrementing, so any positive time gives at least one call, and zero
		// gives none. At 60 fps, a time of 0.1 gives about six calls.
		while (time > 0) {
			action.Invoke ();
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	public static IEnumerator InvokeActionWhileTime_ONE_PARAMETER(float time,UnityAction<object> action, object param1){
		
		while (time > 0) {
			action.Invoke (param1);
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
	
	#endregion
}
