using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that can be instanced and destroyed from a pool.
/// </summary>
public abstract class RecyclableMonoBehaviour<T> : MonoBehaviour where T : RecyclableMonoBehaviour<T>
{
	private static readonly HashSet<T> pool = new HashSet<T>();
	
	/// <summary>
	/// Gets a MonoBehaviour from the pool if available, otherwise creates a new one. Also enables it.
	/// </summary>
	public static T Get()
	{
		T comp;
		if (pool.Count > 0)
		{
			comp = pool.First();
		}
		else
		{
			// The prefab must sit in a Resources folder under the exact class name of T.
			comp = ((GameObject) Instantiate(Resources.Load(typeof (T).Name))).GetComponent<T>();
		}

		// Disable then Enable runs both hooks in order and removes the instance from the pool, so
		// a pooled instance is reset the same way as a fresh one.
		comp.Disable();
		comp.Enable();
		return comp;
	}

	private void Enable()
	{
		// Each of Enable and Disable first forces the opposite state, so both hooks always run in
		// pairs.
		if (enabled)
			Disable();

		if (pool.Contains((T) this))
			pool.Remove((T) this);

		enabled = true;
		OnEnabled();
	}

	public void Disable()
	{
		if (!enabled)
			Enable();

		if (!pool.Contains((T) this))
			pool.Add((T) this);

		enabled = false;
		OnDisabled();
	}

	protected virtual void OnEnabled()
	{
	}

	protected virtual void OnDisabled()
	{
	}
}
