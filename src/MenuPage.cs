using System.Collections.Generic;

/// <summary>
/// The menu's own pages hide when a run starts. Back at the menu, the ones that were open show again,
/// so a challenge's description comes back ready for a retry.
/// </summary>
public class MenuPage : Singleton<MenuPage>, Kernel.INewGame, Kernel.IBackToMenu
{
    private class Child
    {
        public System.Func<bool> isVisible;
        public System.Action show;
        public System.Action hide;
        public bool reopen;
    }

    private readonly List<Child> children = new List<Child>();

    public void AddChild<T>(Page<T> page) where T : Page<T>
    {
        children.Add(new Child { isVisible = page.IsVisible, show = page.Show, hide = page.Hide });
    }

    public void OnNewGame()
    {
        foreach (Child child in children)
        {
            child.reopen = child.isVisible();
            if (child.reopen)
                child.hide();
        }
    }

    public void OnBackToMenu()
    {
        foreach (Child child in children)
        {
            if (child.reopen)
                child.show();
            child.reopen = false;
        }
    }
}
