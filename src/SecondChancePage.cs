using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers the second chance after a game over that can continue: a rewarded video continues the run,
/// and declining ends it.
/// </summary>
public class SecondChancePage : FadingInPage<SecondChancePage>, Kernel.IGameOver, Kernel.IContinue
{
    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private Button declineButton;

    protected override void Awake()
    {
        base.Awake();
        continueButton.onClick.AddListener(() => Ads.i.ShowRewardedVideo(Kernel.i.Continue));
        declineButton.onClick.AddListener(() => Kernel.i.GameOver(Kernel.GameOverType.Fail));
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        if (type == Kernel.GameOverType.CanContinue)
            Show();
        else
            Hide();
    }

    public void OnContinue()
    {
        Hide();
    }
}
