using UnityEngine;

/// <summary>
/// An explosion, taken from its pool. In this version only DunkyAnimation prewarms it.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class Explosion : RecyclableMonoBehaviour<Explosion>
{
}
