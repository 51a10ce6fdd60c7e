using UnityEngine;

/// <summary>
/// The camera effect of pixel challenges: while enabled, the picture is drawn in big pixels.
/// </summary>
public class Pixelization : MonoBehaviour
{
}
