using UnityEngine;

/// <summary>
/// Has no fields or logic.
/// </summary>
public class RealABTest : MonoBehaviour
{
}
