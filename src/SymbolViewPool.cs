/*
 * Keeps one shared queue of inactive SymbolView objects for reuse, plus a shared number that
 * raises an event when changed. GetSymbolView hands back a queued view after reactivating it, or
 * instantiates the given prefab when the queue is empty; ReleaseSymbolView resets a view and
 * queues it for the next request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SymbolViewPool
{
	/// <summary>
	/// Private, so the only instance is the one Instance creates on its first read.
	/// </summary>
	private SymbolViewPool()
	{
		this.Available = new Queue<SymbolView>();
	}

	public event Action ExpValueChanged;

	public static SymbolViewPool Instance
	{
		get
		{
			if (SymbolViewPool.instance == null)
			{
				SymbolViewPool.instance = new SymbolViewPool();
			}
			return SymbolViewPool.instance;
		}
	}

	public SymbolView GetSymbolView(SymbolView SymbolViewPrefab)
	{
		// A queued view is returned whatever prefab is passed in.
		if (this.Available.Count > 0)
		{
			SymbolView result = this.Available.Dequeue();
			result.gameObject.SetActive(true);
			return result;
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(SymbolViewPrefab.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		return gameObject.GetComponent<SymbolView>();
	}

	public void FlushAvailable()
	{
		if (this.Available != null)
		{
			// Queued objects are only dropped from the queue here, not destroyed.
			this.Available.Clear();
		}
	}

	public void ReleaseSymbolView(SymbolView view)
	{
		// Detach from parent
		view.transform.parent = null;
		view.transform.position = Vector3.zero;
		view.transform.rotation = Quaternion.identity;
		view.transform.localPosition = Vector3.zero;
		view.transform.localRotation = Quaternion.identity;
		
		// Reset properties
		view.CurrentReelIndex = -1;
		view.CurrentStickyPos = -1;
		// Deactivated before queueing, matching the SetActive(true) done when it is handed out
		// again.
		view.gameObject.SetActive(false);
		view.SetParts(0, 0);
		view.SetSwappedParts(0, 0);
		view.SwappedSymbol = null;
		view.Symbol = null;
		view.SymbolBGName = null;
		
		// Add and queue the view to show later
		this.Available.Enqueue(view);
	}

	public void ChangeExpValue(double value)
	{
		this.ExpValue = value;
		// The value is stored even when nobody is subscribed.
		if (this.ExpValueChanged != null)
		{
			this.ExpValueChanged();
		}
	}
	
	private static SymbolViewPool instance;

	private Queue<SymbolView> Available;

	public double ExpValue;
}
