/// <summary>
/// Shows while a run is paused. Its Resume button is a scene button on Kernel.Unpause.
/// </summary>
public class PausePage : Page<PausePage>, Kernel.IPause, Kernel.IUnpause
{
    public void OnPause()
    {
        Show();
    }

    public void OnUnpause()
    {
        Hide();
    }
}
