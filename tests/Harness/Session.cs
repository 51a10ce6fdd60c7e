using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player as a test drives it: the scenes from the player's builder and input through its commands.
/// </summary>
public sealed class Session
{
    private readonly StringWriter output = new StringWriter();

    /// <summary>Starts the app; without a prefs file, PlayerPrefs stay in memory.</summary>
    public Session(string prefs = null, bool ua = false, SystemLanguage language = SystemLanguage.English, bool gdpr = false)
    {
        EngineHost.Output = output;
        PlayerPrefs.File = prefs;
        EngineHost.Language = language;
        VoodooSauce.GdprApplies = gdpr;
        Random.InitState(7);
        Program.Start(ua);
    }

    public string Output => output.ToString();

    public static string NewPrefsFile() => Path.Combine(Path.GetTempPath(), "player-test-" + System.Guid.NewGuid() + ".json");

    /// <summary>The text of the named object, or null.</summary>
    public static string Text(string name) => EngineHost.Objects.FirstOrDefault(g => g.name == name)?.GetComponent<UnityEngine.UI.Text>()?.text;

    public static bool Shown(string page) =>
        EngineHost.Objects.First(g => g.name == page && g.GetComponent<CanvasGroup>() != null).GetComponent<CanvasGroup>().alpha > 0f;

    /// <summary>Keeps the ball at mid height until the run ends.</summary>
    public void Cruise()
    {
        var body = Dunky.i.GetComponent<Rigidbody2D>();
        for (int frame = 0; frame < 1200 && Kernel.i.GetState() == Kernel.State.Play; frame++)
            Do(Dunky.i.transform.position.y < 0f && body.velocity.y < 0f ? "tap" : "wait 0.0167");
    }

    /// <summary>Lets the ball fall until the run is over.</summary>
    public void Crash()
    {
        if (Kernel.i.GetState() == Kernel.State.WaitForStart) Do("tap");
        for (int i = 0; i < 20 && Kernel.i.GetState() == Kernel.State.Play; i++) Do("wait 0.5");
        Assert.Equal(Kernel.State.GameOver, Kernel.i.GetState());
    }

    /// <summary>Runs commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) Commands.Execute(command);
        Assert.Empty(EngineHost.Exceptions);
        return output.ToString().Substring(start);
    }

    public static T Find<T>() where T : Component => Object.FindObjectsOfType<T>().First();

    public static Transform Child(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            Transform found = child.name == name ? child : Child(child, name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// Flies as a player would until the current hoop is passed or the run ends: taps whenever a tap
    /// brings the ball's fall closer to the middle of the ring without reaching the ceiling. False when
    /// the run ended instead.
    /// </summary>
    public bool PassHoop()
    {
        var hoop = (Component) HoopSpawner.i.GetCurrentHoop();
        var body = Dunky.i.GetComponent<Rigidbody2D>();
        if (Kernel.i.GetState() == Kernel.State.WaitForStart) Do("tap");
        for (int frame = 0; frame < 1200; frame++)
        {
            if ((Component) HoopSpawner.i.GetCurrentHoop() != hoop) return true;
            if (Kernel.i.GetState() != Kernel.State.Play) return false;
            Vector3 ring = Child(hoop.transform, "Ring").position, ball = Dunky.i.transform.position;
            float flap = Kernel.i.IsEndless() ? Parameters.SampleParameter("Flap Force") : Kernel.i.GetChallenge().flapForce;
            float g = -Physics2D.gravity.y, ceiling = Child(GameCamera.i.transform, "Ceiling").position.y - 5.05f;
            float stay = Crossing(ball, body.velocity.y, body.velocity.x, ring.y), up = Crossing(ball, flap, body.velocity.x, ring.y);
            bool tap;
            if (Near(stay, ring.x)) tap = false;
            else if (Near(up, ring.x)) tap = true;
            // Too early either way: hold the ball about the ring's height until a tap can land it there.
            else if (float.IsNaN(stay) || stay < ring.x) tap = (float.IsNaN(up) || up < ring.x) && ball.y + flap * flap / (2f * g) < ring.y + 0.5f;
            else tap = false;
            Do(tap && ball.y + flap * flap / (2f * g) < ceiling ? "tap" : "wait 0.0167");
        }
        return false;
    }

    private static bool Near(float x, float target) => Mathf.Abs(x - target) < 0.25f;

    /// <summary>Where a falling ball crosses the height y, or NaN when it does not.</summary>
    private static float Crossing(Vector3 ball, float vy, float vx, float y)
    {
        float g = -Physics2D.gravity.y, d = vy * vy + 2f * g * (ball.y - y);
        return d < 0 ? float.NaN : ball.x + vx * (vy + Mathf.Sqrt(d)) / g;
    }
}
