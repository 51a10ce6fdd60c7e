/*
 * Shows one challenge's title and translated description, with a play button that marks the
 * challenge tried and hands it to Kernel and a cancel button that hides the page.
 * ShowChallengeInfo stores the challenge and resets the retry flag before Show. The play label
 * reads START on the first Show after that and RETRY on later ones. A SkipOver game over makes the
 * next Show call return once without showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeDescriptionPage : FadingInPage<ChallengeDescriptionPage>, Kernel.IGameOver {
	[SerializeField]
	private Text challengeTitle;

	[SerializeField]
	private Text description;

	[SerializeField]
	private Button play;
	private Text playText;

	[SerializeField]
	private Button cancel;

	private Challenge pendingChallenge;
	private bool isRetry;
	private bool shouldNotShow;

	protected override void Awake() {
		base.Awake();
		MenuPage.i.AddChild(this);

		play.onClick.AddListener(PlayChallenge);
		cancel.onClick.AddListener(Hide);

		playText = play.transform.GetChild(0).GetComponent<Text>();
	}

	public void ShowChallengeInfo(Challenge challenge) {
		// Drops the first "Challenge".Length (nine) characters of the name without checking them,
		// so "Challenge12" shows as the translated word plus "12".
		challengeTitle.text = LanguageParser.GetTraduction("challenge").ToUpper() + challenge.Name.Substring("Challenge".Length, challenge.Name.Length - "Challenge".Length);
		description.text = LanguageParser.GetTraduction(challenge.description);
		pendingChallenge = challenge;
		isRetry = false;
		Show();
	}

	public override void Show() {
		// The flag set by a SkipOver game over is used up by exactly one skipped Show.
		if (shouldNotShow) {
			shouldNotShow = false;
			return;
		}
		
		if (isRetry) {
			playText.text = LanguageParser.GetTraduction("RETRY").ToUpper();
		} else {
			playText.text = LanguageParser.GetTraduction("START").ToUpper();
			// Later Shows, such as reopening after a game over, label the button RETRY until
			// ShowChallengeInfo resets the flag.
			isRetry = true;
		}
		base.Show();
	}

	private void PlayChallenge() {
		pendingChallenge.SetTried();
		Kernel.i.PlayChallenge(pendingChallenge);
	}

	public void OnGameOver(Kernel.GameOverType type) {
		if(type == Kernel.GameOverType.SkipOver)
		{
		shouldNotShow = true;
		}

		
	}
}
