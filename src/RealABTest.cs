using UnityEngine;

/// <summary>
/// Has no fields or logic; only the empty constructor.
/// </summary>
public class RealABTest : MonoBehaviour
{
    public RealABTest() { }
}
