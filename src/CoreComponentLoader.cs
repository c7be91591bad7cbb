/*
 * Wraps one loading step, either a plain action run at once or a coroutine that is handed a
 * completion callback, and tracks whether that step has finished. LoadComponent stamps the start
 * time, then either runs the action and marks it loaded straight away, or starts the coroutine on
 * the Core singleton. AllowLoadingNext lets a caller hold the next step until this one completes.
 */
using UnityEngine;
using System;
using System.Collections;
using ElvaRen.Framework;


/*
- Allow to choose the order the loading process occurs.
- Load step is defined with a delegate that takes another as an argument, allowing to wait another thread to be completed.
*/
public class CoreComponentLoader
{
	#region Private members

	private readonly Action loadAction;
	private readonly Func<Action, IEnumerator> asyncLoadAction;
	private readonly Action loadDoneAction;
	private readonly string name;
	private readonly bool isAsync;
	/// <summary>
	/// When false, AllowLoadingNext is true even before loading ends; the synchronous constructor
	/// leaves it false, but that step is loaded by the time LoadComponent returns.
	/// </summary>
	private readonly bool suspendLoadingNextWhileLoading;

	private bool isLoaded;
	private float timeBeforeLoad;

	#endregion
	
	#region Public member

	public float LoadStartTime;

	public CoreComponentLoader(Action loadAction, string name)
	{
		asyncLoadAction = null;
		loadDoneAction = null;

		this.loadAction = loadAction;
		this.name = name;
		this.isAsync = false;
		this.isLoaded = false;

		// Stays -1 until LoadComponent records a start time.
		timeBeforeLoad = -1;
	}
	public CoreComponentLoader(Func<Action, IEnumerator> asyncLoadAction, string name, bool suspendLoadingNextWhileLoading = true)
	{
		this.asyncLoadAction = asyncLoadAction;
		loadDoneAction = null;

		this.loadAction = null;
		this.name = name;
		this.isAsync = true;
		this.isLoaded = false;
		this.suspendLoadingNextWhileLoading = suspendLoadingNextWhileLoading;

		timeBeforeLoad = -1;
	}
	public CoreComponentLoader(Func<Action, IEnumerator> asyncLoadAction, Action loadDoneAction, string name,
	                           bool suspendLoadingNextWhileLoading = true)
	{
		this.loadAction = null;
		this.asyncLoadAction = asyncLoadAction;
		this.loadDoneAction = loadDoneAction;
		this.name = name;
		this.isAsync = true;
		this.isLoaded = false;
		this.suspendLoadingNextWhileLoading = suspendLoadingNextWhileLoading;

		timeBeforeLoad = -1;
	}

	public bool AllowLoadingNext { get { return suspendLoadingNextWhileLoading ? isLoaded : true; } }

	public void LoadComponent()
	{
		LoadStartTime = Time.realtimeSinceStartup;

		timeBeforeLoad = Time.realtimeSinceStartup;

		// The coroutine must invoke the callback it receives, or isLoaded stays false and a
		// suspending step never allows the next one.
		if (isAsync)
			MonoSingleton<Core>.Instance.StartCoroutine(asyncLoadAction(LoadingCallback));
		else
		{
			loadAction();
			LoadingCallback();
		}
	}

	private void LoadingCallback()
	{
		this.isLoaded = true;

		// Only the third constructor sets loadDoneAction, and it runs after isLoaded is already
		// true.
		if(loadDoneAction != null)
			loadDoneAction();
	}

	#endregion

	#region Object overrides

	public override string ToString() { return this.name; }

	#endregion
}
