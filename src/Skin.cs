using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A skin of the skins page, as its button: a ball, wings or a hoop. Its state and the selected skin of
/// each type are kept in PlayerPrefs. A click selects it once unlocked, or tells how to unlock it.
/// </summary>
[RequireComponent(typeof(Button))]
public class Skin : Multiton<Skin>, Kernel.IApplyProgression
{
    public enum SkinType
    {
        Ball,
        Wing,
        Hoop,
    }

    /// <summary>
    /// States above Locked are unlocked; New is unlocked and not yet seen on the skins page.
    /// </summary>
    public enum State
    {
        Locked,
        Unlocked,
        New,
    }

    /// <summary>
    /// The skins every player starts with and has selected, indexed by SkinType.
    /// </summary>
    private static readonly string[] defaults = { "normal", "wing", "hoopBack" };

    [SerializeField]
    private SkinType type;

    [SerializeField]
    private Image[] elements;

    [SerializeField]
    private int fireMode;

    /// <summary>
    /// The fever colour; fully transparent black keeps Fever's own colours.
    /// </summary>
    [SerializeField]
    private Color color = new Color(0f, 0f, 0f, 0f);

    [SerializeField]
    private bool mystery;

    [SerializeField]
    private Image lockMark;

    [SerializeField]
    private Image newMark;

    [SerializeField]
    private Image selectedMark;

    private State state;

    protected override void Awake()
    {
        base.Awake();

        State start = Name == defaults[(int) type] ? State.Unlocked : State.Locked;
        state = (State) PlayerPrefs.GetInt("Skin " + Name, (int) start);
        GetComponent<Button>().onClick.AddListener(OnClick);
        ShowState();

        // An unlock that came before this skin registered is applied now.
        SkinUnlocks.i.IsUncaught(this);
    }

    /// <summary>
    /// The selected skins are put on at start.
    /// </summary>
    public void OnApplyProgression()
    {
        if (GetSelected(type) == this)
            Select();
    }

    public SkinType GetSkinType()
    {
        return type;
    }

    public Image[] GetElements()
    {
        return elements;
    }

    public int GetFireMode()
    {
        return fireMode;
    }

    public Color GetColor()
    {
        return color;
    }

    public State GetState()
    {
        return state;
    }

    public void Unlock(bool alreadyHad)
    {
        if (state != State.Locked)
            return;

        SetState(alreadyHad ? State.Unlocked : State.New);
        CustomAnalytics.i.SendSkinUnlocked(Name);
    }

    /// <summary>
    /// The skins page has shown this skin.
    /// </summary>
    public void See()
    {
        if (state == State.New)
            SetState(State.Unlocked);
    }

    public void Select()
    {
        PlayerPrefs.SetString("Selected " + type, Name);
        SkinSprite.SetSkin(this);
        if (type == SkinType.Ball)
            Fever.i.SetSkin(this);

        foreach (Skin skin in Enumerate())
            if (skin.type == type)
                skin.ShowState();
    }

    /// <summary>
    /// Null when the selected skin is not in the scene.
    /// </summary>
    public static Skin GetSelected(SkinType type)
    {
        string selected = PlayerPrefs.GetString("Selected " + type, defaults[(int) type]);
        foreach (Skin skin in Enumerate())
            if (skin.Name == selected)
                return skin;
        return null;
    }

    public static int GetUnlockedSkinAmount()
    {
        int count = 0;
        foreach (Skin skin in Enumerate())
            if (skin.state > State.Locked)
                count++;
        return count;
    }

    public static int GetUnlockedMysterySkinAmount()
    {
        int count = 0;
        foreach (Skin skin in Enumerate())
            if (skin.mystery && skin.state > State.Locked)
                count++;
        return count;
    }

    private void OnClick()
    {
        if (state > State.Locked)
        {
            Select();
            return;
        }

        CustomAnalytics.i.SendSkinNotUnlocked(Name);
        SkinHowToUnlockPage.i.Show(this);
    }

    private void SetState(State newState)
    {
        state = newState;
        PlayerPrefs.SetInt("Skin " + Name, (int) state);
        ShowState();
    }

    private void ShowState()
    {
        lockMark.enabled = state == State.Locked;
        newMark.enabled = state == State.New;
        selectedMark.enabled = GetSelected(type) == this;
    }
}
