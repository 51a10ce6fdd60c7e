using UnityEngine;

/// <summary>
/// A hoop of the chain that HoopSpawner builds, whatever its type.
/// </summary>
public interface IHoop
{
    void Disable();
    void SetPosition(Vector3 position);
    void SetNext(IHoop next);
    IHoop GetNext();
    float GetMaxHeight();
    float GetNextMaxHeight(IHoop next);
    void Pass(int swish);
    void Activate();
    void SetFromAbstract(AbstractHoop abstractHoop);
}
