using UnityEngine;

/// <summary>
/// A puff of smoke, taken from its pool. In this version only DunkyAnimation prewarms it.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class SmokePuff : RecyclableMonoBehaviour<SmokePuff>
{
}
