using System.Collections.Generic;

/// <summary>
/// The tuning values of the endless run; challenges start from them too.
/// </summary>
public static class Parameters
{
    private static readonly Dictionary<string, float> values = new Dictionary<string, float>
    {
        { "Scroll Speed", 4f },
        { "Gravity", -30f },
        { "Flap Force", 12f },
        { "Hoop Height", 1f },
        { "Moving Hoop Probability", 0.3f },
        { "Lateral Hoop Probability", 0.5f },
        { "Moving Hoop Speed", 1.5f },
    };

    public static float SampleParameter(string name)
    {
        return values[name];
    }
}
