using UnityEngine;

/// <summary>
/// The camera effect of a lost run: while enabled, the picture is drawn in shades of grey.
/// </summary>
public class GreyScale : MonoBehaviour
{
    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }
}
