using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A keyed registry of scene components: each instance registers under its Name when it wakes.
/// </summary>
public abstract class Multiton<T> : MonoBehaviour where T : Multiton<T>
{
    private static readonly List<T> instances = new List<T>();

    /// <summary>
    /// The key; the GameObject's name unless a subclass says otherwise.
    /// </summary>
    public virtual string Name
    {
        get { return name; }
    }

    protected virtual void Awake()
    {
        instances.Add((T) this);
    }

    protected virtual void OnDestroy()
    {
        instances.Remove((T) this);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown key.
    /// </summary>
    public static T Get(string key)
    {
        foreach (T instance in instances)
            if (instance.Name == key)
                return instance;

        throw new KeyNotFoundException(key);
    }

    /// <summary>
    /// The instances in the order they registered.
    /// </summary>
    public static IEnumerable<T> Enumerate()
    {
        return instances.ToArray();
    }

    public static int GetCount()
    {
        return instances.Count;
    }
}
