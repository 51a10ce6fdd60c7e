/// <summary>
/// The "wtf" hoop of the challenges. Nothing in this version gives it a motion of its own, so it
/// stands like a static hoop at the place and tilt of its entry.
/// </summary>
public class WTFHoop : Hoop<WTFHoop>
{
    public override float GetMaxHeight()
    {
        return 6.5f;
    }
}
