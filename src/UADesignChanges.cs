/*
 * Cycles the camera background through a fixed palette and switches between three visual designs,
 * and only when AppVersion.IsUA() is true. Awake parses the palette and records the starting
 * background so it can be restored later. Turning the black-and-yellow design on saves the camera,
 * pause-icon and ground colours, and turning it off puts those saved values back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UADesignChanges : MonoBehaviour {

	[SerializeField] private Camera targetBackgroundColor;
	private int colorIndex;

	private Color[] colors;
	private Color startBackgroundColor;

	[SerializeField] private Negative negative;
	[SerializeField] private Canvas canvas;
	private int designIndex;

	[SerializeField] private Image[] blackYellowBall;
	[SerializeField] private Image[] blackYellowWing;
	[SerializeField] private Image[] blackYellowHoop;
	[SerializeField] private Image[] normalWing;
	[SerializeField] private Image[] normalHoop;

	/// <summary>
	/// Static, so other code can read the active design without a reference to this component.
	/// </summary>
	public static bool isBlackAndYellow = false;

	[SerializeField] private GameObject backgroundScroller;
	[SerializeField] private Image pauseIcon;
	[SerializeField] private SpriteRenderer ground;

	private Color cameraColor;
	private Color pauseColor;
	private Color groundColor;

	private void Awake() {
		startBackgroundColor = targetBackgroundColor.backgroundColor;
		string[] hexColors = new string[] {"BFF687", "BAF2FF", "D6BAFF", "FF9477", "FF85C9", "F4F150", "74FFC2"};

		colors = new Color[hexColors.Length];
		for (int i = 0; i < colors.Length; ++i) {
			colors[i] = HexToColor(hexColors[i]);
		}
	}

	public void ChangeColor() {
		if (!AppVersion.IsUA()) {
			return;
		}

		// The modulus is one larger than the palette, which adds a final state that restores the
		// start colour: with 7 colours, index 6 goes to 7 (start colour), and 7 goes to 0.
		colorIndex = (colorIndex + 1) % (colors.Length + 1);

		if (colorIndex < colors.Length) {
			targetBackgroundColor.backgroundColor = colors[colorIndex];
		} else {
			targetBackgroundColor.backgroundColor = startBackgroundColor;
		}
	}

	private static Color HexToColor(string hex) {
		if (hex.Length != 6) {
			throw new UnityException("Hexadecimal code must have a length of 6");
		}

		Color result = new Color(0, 0, 0, 1);
		//Skip alpha, just convert RGB
		for (int i = 0; i < 3; ++i) {
			// Each channel is two hex digits scaled to 0–1, for example "80" gives 8*16+0 = 128,
			// and 128/255 ≈ 0.502; this is float division because HexCharToInt returns float.
			result[i] = (HexCharToInt(hex[i * 2]) * 16 + HexCharToInt(hex[i * 2 + 1])) / 255;
		}
		return result;
	}

	/// <summary>
	/// Only digits 0–9 and uppercase A–F are matched; any other character goes to float.Parse.
	/// </summary>
	private static float HexCharToInt(char hex) {
		switch (hex) {
			case 'A':
				return 10;
			case 'B':
				return 11;
			case 'C':
				return 12;
			case 'D':
				return 13;
			case 'E':
				return 14;
			case 'F':
				return 15;
			default:
				return float.Parse(hex.ToString());
		}
	}

	public void TurnSpecial() {
		if (!AppVersion.IsUA()) {
			return;
		}

		// The design steps 0 → 1 → 2 → 0, where 1 is the Negative effect and 2 is black and
		// yellow.
		designIndex++;
		if (designIndex > 2) {
			designIndex = 0;
		}

		negative.enabled = designIndex == 1;
		canvas.renderMode = designIndex == 1 ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;

		if (designIndex == 2) {
			EnableBlackAndYellowDesign();
		} else if (designIndex == 0) {
			// State 0 is only reached from state 2, so the colours being restored were always
			// saved first.
			DisableBlackAndYellowDesign();
		}
	}

	private void EnableBlackAndYellowDesign() {
		cameraColor = targetBackgroundColor.backgroundColor;
		pauseColor = pauseIcon.color;
		groundColor = ground.color;

		isBlackAndYellow = true;
		SkinSprite.SetSkin(Skin.SkinType.Ball, blackYellowBall);
		SkinSprite.SetSkin(Skin.SkinType.Wing, blackYellowWing);
		SkinSprite.SetSkin(Skin.SkinType.Hoop, blackYellowHoop);
		targetBackgroundColor.backgroundColor = new Color(1, 0.98f, 0);
		backgroundScroller.SetActive(false);
		pauseIcon.color = new Color(0.67f, 0.08f, 1);
		// An alpha of 0 makes the ground invisible.
		ground.color = new Color(0.67f, 0.08f, 1, 0);
	}

	private void DisableBlackAndYellowDesign() {
		isBlackAndYellow = false;
		// Reselecting each stored skin puts back the sprites that SetSkin replaced.
		Skin.GetSelected(Skin.SkinType.Ball).Select();
		Skin.GetSelected(Skin.SkinType.Wing).Select();
		Skin.GetSelected(Skin.SkinType.Hoop).Select();
		targetBackgroundColor.backgroundColor = cameraColor;
		backgroundScroller.SetActive(true);
		pauseIcon.color = pauseColor;
		ground.color = groundColor;
	}
}
