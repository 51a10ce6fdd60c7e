using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One challenge of the challenges page, as its button. Its GameObject is named by its number, and
/// ChallengeParser fills it from the challenges resource. Completion is kept under saveID, once for each
/// side: normal and mirrored.
/// </summary>
[RequireComponent(typeof(Button))]
// Notified before SkinUnlocks, so a completion is already counted when its unlock rules run.
[Kernel.Priority(500)]
public class Challenge : Multiton<Challenge>, Kernel.ILoadProgression, Kernel.IGameOver
{
    public enum Condition
    {
        Equal,
        Greater,
    }

    public enum MirrorMode
    {
        None,
        Horizontal,
        Vertical,
        Both,
    }

    // Filled by ChallengeParser.
    public string description = "";
    public string saveID;
    public float defaultScrollSpeed;
    public float defaultGravity;
    public float defaultFlapForce;
    public float defaultTimeScale = 1f;
    public float finishDistance = HoopSpawner.SPAWN_DISTANCE;
    public bool hasContinue;
    public bool pixel;
    public bool narrow;
    public bool gravityCentered;
    public bool flapCentered;
    public bool invisible;
    // Without a winSwishes element any number of swishes wins.
    public Condition testCondition = Condition.Greater;
    public int swishAmount = -1;
    public MirrorMode mirror;
    public List<AbstractHoop> hoops = new List<AbstractHoop>();

    // The live values: Reset copies the defaults, and the hoop triggers change them during a run.
    public float timeScale;
    public float gravity;
    public float scrollSpeed;
    public float flapForce;

    [SerializeField]
    private Image completeMark;

    private bool complete;
    private bool mirrorComplete;
    private bool showMirror;

    public override string Name
    {
        get { return "Challenge " + name; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Values that the resource leaves out are those of the endless run.
        saveID = Name;
        defaultScrollSpeed = Parameters.SampleParameter("Scroll Speed");
        defaultGravity = Parameters.SampleParameter("Gravity");
        defaultFlapForce = Parameters.SampleParameter("Flap Force");

        GetComponent<Button>().onClick.AddListener(() => ChallengeDescriptionPage.i.ShowChallengeInfo(this));
    }

    /// <summary>
    /// Kernel runs this after every challenge has registered, so the parse finds them all.
    /// </summary>
    public void OnLoadProgression()
    {
        ChallengeParser.LoadChallenges();
    }

    public void AddHoop(AbstractHoop hoop)
    {
        hoops.Add(hoop);
    }

    public void LoadCompleted()
    {
        complete = PlayerPrefs.GetInt(saveID, 0) == 1;
        mirrorComplete = PlayerPrefs.GetInt(saveID + " Mirror", 0) == 1;
        ShowCompletion();
    }

    public void SetTried()
    {
        PlayerPrefs.SetInt(saveID + " Tried", 1);
    }

    public bool IsComplete()
    {
        return complete;
    }

    public bool IsMirrorComplete()
    {
        return mirrorComplete;
    }

    /// <summary>
    /// The button shows the completion of the side on display.
    /// </summary>
    public void ToggleMirror(bool mirror)
    {
        showMirror = mirror;
        ShowCompletion();
    }

    /// <summary>
    /// True once the swishes still possible cannot meet the condition, or "=N" is already passed.
    /// </summary>
    public bool CannotWinCondition(int swishes, int notSwishes)
    {
        int reachable = GetHoopCount() - notSwishes;
        if (testCondition == Condition.Equal)
            return swishes > swishAmount || reachable < swishAmount;
        return reachable <= swishAmount;
    }

    public void Reset()
    {
        timeScale = defaultTimeScale;
        gravity = defaultGravity;
        scrollSpeed = defaultScrollSpeed;
        flapForce = defaultFlapForce;
    }

    public int GetHoopCount()
    {
        return hoops.Count;
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        if (type != Kernel.GameOverType.Success || Kernel.i.GetChallenge() != this)
            return;

        if (ChallengesPage.i.IsMirror())
        {
            mirrorComplete = true;
            PlayerPrefs.SetInt(saveID + " Mirror", 1);
        }
        else
        {
            complete = true;
            PlayerPrefs.SetInt(saveID, 1);
        }
        ShowCompletion();
    }

    public static int GetCompleteAmount()
    {
        int count = 0;
        foreach (Challenge challenge in Enumerate())
            if (challenge.complete)
                count++;
        return count;
    }

    public static int GetMirrorCompleteAmount()
    {
        int count = 0;
        foreach (Challenge challenge in Enumerate())
            if (challenge.mirrorComplete)
                count++;
        return count;
    }

    private void ShowCompletion()
    {
        completeMark.enabled = showMirror ? mirrorComplete : complete;
    }
}
