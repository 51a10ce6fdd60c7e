/// <summary>
/// A page with tabs: its SubpageButtons ask it to show the subpage they name.
/// </summary>
public interface ISubpagePage
{
    void ShowSubpage(string subpage);
}
