using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: shown at start and after each run, with the best and last scores.
/// </summary>
public class MainMenuPage : Page<MainMenuPage>, Kernel.INewGame, Kernel.IBackToMenu
{
    [SerializeField]
    private Text bestScore;

    [SerializeField]
    private Text lastScore;

    private void Start()
    {
        Show();
        // The game is ready once the menu shows.
        FakeSplashScreen.i.Hide();
    }

    public override void Show()
    {
        UpdateScoreTexts();
        base.Show();
    }

    public void UpdateScoreTexts()
    {
        bestScore.text = GameCenter.i.GetScore("Best Score").ToString();
        lastScore.text = GameCenter.i.GetScore("Last Score").ToString();
    }

    public void OnNewGame()
    {
        Hide();
    }

    public void OnBackToMenu()
    {
        Show();
        Ads.i.ShowInterstitial();
    }
}
