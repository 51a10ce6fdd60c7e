using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the game. Its CanvasGroup shows it, and lets input through, only while it is visible.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public abstract class Page<T> : Singleton<T> where T : Page<T>
{
    /// <summary>
    /// A part of a page of type T that refreshes itself each time that page shows.
    /// </summary>
    public abstract class Element : MonoBehaviour
    {
        protected virtual void Awake()
        {
            ((Page<T>) Singleton<T>.i).elements.Add(this);
        }

        public abstract void OnPageShown();
    }

    private readonly List<Element> elements = new List<Element>();

    protected CanvasGroup self;
    protected bool visible;

    protected override void Awake()
    {
        base.Awake();

        // The scene decides whether the page starts shown.
        self = GetComponent<CanvasGroup>();
        visible = self.alpha > 0f;
    }

    /// <summary>
    /// Safe to call on a visible page: it refreshes its elements again.
    /// </summary>
    public virtual void Show()
    {
        visible = true;
        self.alpha = 1f;
        self.interactable = true;
        self.blocksRaycasts = true;

        for (int i = 0; i < elements.Count; ++i)
            elements[i].OnPageShown();
    }

    public virtual void Hide()
    {
        visible = false;
        self.alpha = 0f;
        self.interactable = false;
        self.blocksRaycasts = false;
    }

    public bool IsVisible()
    {
        return visible;
    }
}
