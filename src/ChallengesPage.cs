/*
 * Shows overall challenge progress and flips between the normal and mirrored challenge sets with
 * an animated horizontal flip. ShowSubpage only records the target side and enables the component.
 * Update then scales the subpage's x toward -1 or 1 and disables itself at the end. When the scale
 * crosses zero it calls ApplyToggleMirror once, so the challenges switch while the page is
 * edge-on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengesPage : SubpagePage<ChallengesPage> {

	[SerializeField]
	private ProgressionBar progressionBar;
	private bool mirror;
	[SerializeField]
	private RectTransform subpageTransform;
	private const float ROTATION_SPEED = 4f;
	private    bool appliedToggle = true;

	protected override void Awake() {
		base.Awake();
		MenuPage.i.AddChild(this);
	}

	public override void Show() {
		SetProgression();
		base.Show();
	}

	private void SetProgression() {
		int totalSubChallenges = 0;
		int completedSubchallenges = 0;
		foreach (Challenge challenge in Challenge.Enumerate()) {
			// Each challenge counts as two parts, normal and mirror: with 5 challenges, 3 normal
			// and 1 mirror completed, the bar gets 4 of 10.
			totalSubChallenges += 2;
			if (challenge.IsComplete()) {
				completedSubchallenges++;
			}

			if (challenge.IsMirrorComplete()) {
				completedSubchallenges++;
			}
		}

		progressionBar.SetValue(completedSubchallenges, totalSubChallenges);
	}

	public bool IsMirror() {
		return mirror;
	}

	public override void ShowSubpage(string subpage) {
	
		if (subpage == "Mirror") {
			if (mirror) 
				return;

			mirror = true;
			enabled = true;
			// Clearing appliedToggle arms the single ApplyToggleMirror call at the zero crossing.
			appliedToggle = false;
		} else {
			if (mirror) {
				mirror = false;
				enabled = true;
				appliedToggle = false;
			}
		}
	}

	// not a an effective way to do it, but suits our needs
	private void Update() {
		Vector3 localScale = subpageTransform.localScale;
		if (mirror) {
			// At 4 units per second, a full flip from 1 to -1 takes half a second.
			localScale.x -= ROTATION_SPEED * Time.deltaTime;
			// Clamping to the end value and disabling stops Update until ShowSubpage enables it
			// again.
			if (localScale.x < -1f) {
				localScale.x = -1f;
				enabled = false;
			} else if (localScale.x < 0f && !appliedToggle) {
				ApplyToggleMirror();
			}
		} else {
			localScale.x += ROTATION_SPEED * Time.deltaTime;
			if (localScale.x > 1f) {
				localScale.x = 1f;
				enabled = false;
			} else if (localScale.x > 0f && !appliedToggle) {
				ApplyToggleMirror();
			}
		}
		subpageTransform.localScale = localScale;
	}

	private void ApplyToggleMirror() {
		foreach (Challenge challenge in Challenge.Enumerate()) {
			challenge.ToggleMirror(mirror);
		}

		appliedToggle = true;
	}
}
