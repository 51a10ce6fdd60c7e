using UnityEngine;

/// <summary>
/// One to rule them all.
/// </summary>
public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	/// <summary>
	/// The singleton.
	/// </summary>
	public static T i { get; private set; }

	public Singleton()
	{
		// The most recently constructed instance becomes the shared one and replaces any earlier
		// one.
		i = (T) this;
	}

	protected virtual void Awake()
	{
	}
}
