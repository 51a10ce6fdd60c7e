using UnityEngine;

/// <summary>
/// A change to one live value of the challenge being played, carried as a trigger by a hoop and applied
/// when that hoop is passed.
/// </summary>
public class ChallengeVolatileProperty
{
    private readonly string propertyName;
    private readonly float value;

    public ChallengeVolatileProperty(string propertyName, float value)
    {
        this.propertyName = propertyName;
        this.value = value;
    }

    public void Apply(Challenge challenge)
    {
        // Gravity and time scale act through the engine, so they are set there as well.
        switch (propertyName)
        {
            case "scrollSpeed":
                challenge.scrollSpeed = value;
                break;
            case "gravity":
                challenge.gravity = value;
                Physics2D.gravity = new Vector2(0f, value);
                break;
            case "flapForce":
                challenge.flapForce = value;
                break;
            case "timeScale":
                challenge.timeScale = value;
                Time.timeScale = value;
                break;
        }
    }
}
