/// <summary>
/// What is left of the debug screen: the switches that the game page still reads. Nothing in this
/// version turns them on.
/// </summary>
public static class DebugPage
{
    public static bool dontShowPause;
    public static bool dontShowSwish;
}
