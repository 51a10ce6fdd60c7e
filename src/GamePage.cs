/*
 * Game-screen overlay driven by the Kernel state callbacks it implements: it shows itself on a new
 * game, toggles the pause button's CanvasGroup as play starts, pauses, resumes, continues or ends,
 * and schedules the return to the menu after a game over. Taps start a waiting game and make Dunky
 * flap. Hoop passes with two or more swishes show a coloured, uppercased label and play swish
 * sounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class GamePage : Page<GamePage>, IPointerDownHandler, Kernel.INewGame, Kernel.IStartGame, 
Kernel.IPassHoop, Kernel.IPause, Kernel.IUnpause, Kernel.IGameOver, Kernel.IContinue, Kernel.IBackToMenu
{
    /// <summary>
    /// Taken from this object in Awake; RequireComponent guarantees it exists.
    /// </summary>
    private AudioSource whistleSound;
    [SerializeField]
    private Button pauseButton;
    private CanvasGroup pauseButtonGroup;

    /// <summary>
    /// Set by OnContinue and cleared by OnNewGame, so a fail after a continue always waits before
    /// returning to the menu.
    /// </summary>
    private bool isLastChance;

    [SerializeField]
    private Text EventText;

    private Animation EventTextAnimation;

    [SerializeField]
    private AudioSource[] swishSounds;

    [SerializeField]
    private AudioSource additionalSwishSound;

    protected override void Awake()
    {
        base.Awake();
        whistleSound = GetComponent<AudioSource>();

        EventTextAnimation = EventText.gameObject.GetComponent<Animation>();

        pauseButton.onClick.AddListener(Kernel.i.Pause);
        // The pause button must carry a CanvasGroup, because its visibility is toggled through
        // that group rather than by disabling the button.
        pauseButtonGroup = pauseButton.GetComponent<CanvasGroup>();
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (Kernel.i.GetState() == Kernel.State.WaitForStart)
        {
            // The tap that starts the game also flaps, since Flap below runs on every tap.
            Kernel.i.StartGame();
        }

        Dunky.i.Flap();
    }

    public void OnNewGame()
    {
        isLastChance = false;
        whistleSound.Play();
        pauseButtonGroup.alpha = 0;
        pauseButtonGroup.interactable = false;
        pauseButtonGroup.blocksRaycasts = false;
        Show();
    }

    public void OnGameStarted()
    {
		// This debug switch keeps the pause button hidden in every path that would show it.
		if(!DebugPage.dontShowPause)
		{
			pauseButtonGroup.alpha = 1;
			pauseButtonGroup.interactable = true;
			pauseButtonGroup.blocksRaycasts = true;
		}
    }

    public void OnPause()
    {
        pauseButtonGroup.alpha = 0;
        pauseButtonGroup.interactable = false;
        pauseButtonGroup.blocksRaycasts = false;
    }

    public void OnUnpause()
    {
		if(!DebugPage.dontShowPause)
		{
			pauseButtonGroup.alpha = 1;
			pauseButtonGroup.interactable = true;
			pauseButtonGroup.blocksRaycasts = true;
		}
    }

    public void OnHoopPassed(int swish)
    {
        
        var swishString = LanguageParser.GetTraduction("swish!");
        // Only 2, 3, and 4 or more swishes react, so a swish of 1 or less shows nothing. The two
        // branches differ only in text colours.
        if (UADesignChanges.isBlackAndYellow)
        {
            if (swish == 2)
            {
                PlayEventText(string.Format("{0}\nx2", swishString), Color.black);
                swishSounds[0].Play();
            }
            else if (swish == 3)
            {
                PlayEventText(string.Format("{0}\nx3", swishString), new Color(0f, 1, 0.44f));
                swishSounds[1].Play();
            }
            else if (swish >= 4)
            {
                // The count is written out, so 5 gives the translated word, a line break and x5.
                // Four or more also layers the extra sound over swishSounds[2], so the array needs
                // at least three entries.
                PlayEventText(string.Format("{0}\nx{1}", swishString, swish), new Color(171 / 255f, 20 / 255f, 1));
                additionalSwishSound.Play();
                swishSounds[2].Play();
            }
        }
        else
        {
            if (swish == 2)
            {
                PlayEventText(string.Format("{0}\nx2", swishString), new Color(0, 102 / 255f, 0));
                swishSounds[0].Play();
            }
            else if (swish == 3)
            {
                PlayEventText(string.Format("{0}\nx3", swishString), new Color(153 / 255f, 102 / 255f, 0));
                swishSounds[1].Play();
            }
            else if (swish >= 4)
            {
                PlayEventText(string.Format("{0}\nx{1}", swishString, swish), new Color(153 / 255f, 51 / 255f, 0));
                additionalSwishSound.Play();
                swishSounds[2].Play();
            }
        }
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        pauseButtonGroup.alpha = 0;
        pauseButtonGroup.interactable = false;
        pauseButtonGroup.blocksRaycasts = false;
        switch (type)
        {
            case Kernel.GameOverType.Success:
                // Invoke looks the method up by name, so renaming BackToMenu breaks both delayed
                // calls.
                Invoke("BackToMenu", 3f);
                break;
            case Kernel.GameOverType.Fail:
                // Because && binds tighter than ||, this delays when it is the last chance, or
                // when a non-endless challenge has no continue or no current hoop. Otherwise, as
                // in endless mode before any continue, it returns at once.
                if (isLastChance || !Kernel.i.IsEndless() && (!Kernel.i.GetChallenge().hasContinue || HoopSpawner.i.GetCurrentHoop() == null))
                {
                    Invoke("BackToMenu", 2f);
                }
                else
                {
                    BackToMenu();
                }
                break;
        }
    }

    private void BackToMenu()
    {
        Kernel.i.BackToMenu();
    }

    public void OnBackToMenu()
    {
        Hide();
    }

    public void OnContinue()
    {
        isLastChance = true;
        if (!DebugPage.dontShowPause)
        {
            pauseButtonGroup.alpha = 1;
            pauseButtonGroup.interactable = true;
            pauseButtonGroup.blocksRaycasts = true;
        }
    }

    public void PlayEventText(string text, Color color)
    {
        if (DebugPage.dontShowSwish)
		{
			return;
		}
      
        EventText.text = text.ToUpper();
        EventText.color = color;
        // Stopping first makes a repeated swish restart the animation from its beginning.
        EventTextAnimation.Stop();
        EventTextAnimation.Play();
    }
}
