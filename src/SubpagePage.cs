/// <summary>
/// A page whose subclasses each show a subpage picked by its name.
/// </summary>
public abstract class SubpagePage<T> : Page<T>, ISubpagePage where T : SubpagePage<T>
{
    public abstract void ShowSubpage(string subpage);
}
