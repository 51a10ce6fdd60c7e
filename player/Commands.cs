using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EasyMobile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's commands: the touches, clicks, keys and network changes a device would give the game,
/// time passing, and a print of what would be drawn. Time passes only through commands: each input runs
/// one frame after it, and `wait` runs 60 frames a second.
/// </summary>
public static class Commands
{
    public const string Help = "commands: tap, click NAME, wait SECONDS, key NAME, offline, online, screen, quit";

    /// <summary>Runs one command line; false once the player should stop.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split((char[]) null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string argument = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "tap":
                Tap();
                break;
            case "click" when argument != null:
                Click(argument);
                break;
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0:
                EngineHost.Run(seconds);
                break;
            case "key" when argument != null:
                if (Enum.TryParse(argument, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key))
                {
                    EngineHost.PressKey(key);
                    EngineHost.Frame();
                }
                else
                    Print($"error: the game reads no key '{argument}' (keys: {string.Join(", ", Enum.GetNames(typeof(KeyCode)))})");
                break;
            case "offline":
                EngineHost.Reachability = NetworkReachability.NotReachable;
                break;
            case "online":
                EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "screen":
                PrintScreen();
                break;
            case "quit":
                return false;
            default:
                Print($"error: unknown command '{line.Trim()}' ({Help})");
                break;
        }
        return true;
    }

    /// <summary>A touch on the game's background; an open native alert takes it first, on its button.</summary>
    private static void Tap()
    {
        if (MobileNativeAlert.Open.Count > 0)
        {
            MobileNativeAlert.Open[0].Dismiss();
            EngineHost.Frame();
            return;
        }
        GameObject background = EngineHost.Objects.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<BackgroundClick>() != null);
        if (background == null)
        {
            Print("error: there is no game background in this scene");
            return;
        }
        background.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
        EngineHost.Frame();
    }

    private static void Click(string name)
    {
        if (MobileNativeAlert.Open.Count > 0)
        {
            Print($"error: an alert is open ({MobileNativeAlert.Open[0].Title}); tap closes it");
            return;
        }
        Button button = EngineHost.Objects
            .Where(g => g.name == name && g.activeInHierarchy)
            .Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.enabled && b.interactable && Reachable(b.transform));
        if (button == null)
        {
            Print($"error: no button '{name}' can be pressed here");
            return;
        }
        button.onClick.Invoke();
        EngineHost.Frame();
    }

    /// <summary>Input reaches a button only through pages and groups that let it through.</summary>
    private static bool Reachable(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts)) return false;
        }
        return true;
    }

    private static void PrintScreen()
    {
        var camera = EngineHost.Objects.Select(g => g.GetComponent<GameCamera>()).FirstOrDefault(c => c != null);
        if (camera != null) PrintWorld(camera.GetComponent<Camera>());

        foreach (GameObject page in EngineHost.Objects.Where(g => g.activeInHierarchy && IsPage(g)))
            if (Alpha(page.transform) > 0f)
            {
                Print("page " + page.name);
                PrintContents(page.transform, "  ");
            }

        foreach (MobileNativeAlert alert in MobileNativeAlert.Open)
            Print($"alert \"{alert.Title}\": {alert.Message} [{alert.Button}]");
    }

    private static void PrintWorld(Camera camera)
    {
        Vector3 at = camera.transform.position;
        var effects = new List<string>();
        if (camera.projectionMatrix[0, 0] < 0) effects.Add("flipped horizontally");
        if (camera.projectionMatrix[1, 1] < 0) effects.Add("flipped vertically");
        foreach (Behaviour effect in new Behaviour[] { camera.GetComponent<Pixelization>(), camera.GetComponent<GreyScale>(), camera.GetComponent<Negative>() })
            if (effect != null && effect.enabled) effects.Add(effect.GetType().Name.ToLowerInvariant());
        Color c = camera.backgroundColor;
        Print($"camera at {Point(at)}, half height {Number(camera.orthographicSize)}, background #{Hex(c.r)}{Hex(c.g)}{Hex(c.b)}"
                 + string.Concat(effects.Select(e => ", " + e)));

        // What lies in view, or just beyond its edges.
        float halfWidth = camera.orthographicSize * camera.aspect + 1f, halfHeight = camera.orthographicSize + 5f;
        foreach (GameObject g in EngineHost.Objects.Where(g => g.activeInHierarchy))
        {
            var sprite = g.GetComponent<SpriteRenderer>();
            Vector3 p = g.transform.position;
            if (sprite != null && sprite.enabled && sprite.sprite != null && sprite.color.a > 0f
                && Mathf.Abs(p.x - at.x) <= halfWidth && Mathf.Abs(p.y - at.y) <= halfHeight)
                Print($"sprite {Path(g.transform)} \"{sprite.sprite.name}\" at {Point(p)}");
            var particles = g.GetComponent<ParticleSystem>();
            if (particles != null && particles.isPlaying && !IsUi(g.transform))
                Print($"particles {Path(g.transform)} playing");
        }
    }

    /// <summary>A button's line holds its own children's texts and images.</summary>
    private static void PrintContents(Transform parent, string indent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            var group = t.GetComponent<CanvasGroup>();
            if (!t.gameObject.activeInHierarchy || (group != null && group.alpha <= 0f)) continue;
            bool button = t.GetComponent<Button>() != null;
            var parts = new List<string>();
            if (button) parts.Add("button");
            Describe(t, parts, button);
            if (button)
                for (int c = 0; c < t.childCount; c++)
                    if (t.GetChild(c).gameObject.activeInHierarchy) Describe(t.GetChild(c), parts, false);
            if (parts.Count > 0) Print($"{indent}{t.name}: {string.Join(" ", parts)}");
            if (!button) PrintContents(t, indent + "  ");
        }
    }

    private static void Describe(Transform t, List<string> parts, bool isButton)
    {
        var text = t.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0) parts.Add($"\"{text.text.Replace("\n", "\\n")}\"");
        var image = t.GetComponent<Image>();
        if (!isButton && image != null && image.enabled && image.sprite != null)
            parts.Add(image.fillAmount < 1f ? $"<{image.sprite.name} {Mathf.RoundToInt(image.fillAmount * 100f)}%>" : $"<{image.sprite.name}>");
    }

    /// <summary>A page is a group of the interface that no other group holds.</summary>
    private static bool IsPage(GameObject g)
    {
        if (g.GetComponent<CanvasGroup>() == null || !IsUi(g.transform)) return false;
        for (Transform t = g.transform.parent; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() != null) return false;
        return true;
    }

    private static bool IsUi(Transform t) => t is RectTransform;

    private static float Alpha(Transform t)
    {
        float alpha = 1f;
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null) alpha *= group.alpha;
        }
        return alpha;
    }

    private static string Path(Transform t)
    {
        string path = t.name;
        for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    private static string Point(Vector3 p) => $"({Number(p.x)}, {Number(p.y)})";
    private static string Number(float f) => f.ToString("0.0", CultureInfo.InvariantCulture);
    private static string Hex(float channel) => Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");

    private static void Print(string text) => EngineHost.Output.WriteLine(text);
}
