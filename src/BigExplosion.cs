using UnityEngine;

/// <summary>
/// A big explosion, taken from its pool. In this version only DunkyAnimation prewarms it.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class BigExplosion : RecyclableMonoBehaviour<BigExplosion>
{
}
