/*
 * Tints a three-layer particle effect: smoke on this object, sparks and core on its first two
 * children. Awake stores each layer's starting color as the default, and SetColor derives all
 * three layers from one color while keeping each layer's own alpha.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class Fever : Singleton<Fever> {

	ParticleSystem core;
	ParticleSystem sparks;
	ParticleSystem smoke;

	Color coreColor, sparksColor, smokeColor;

	Skin selectedSkin;

	protected override void Awake() {

		base.Awake();

		// Components
		smoke = GetComponent<ParticleSystem>();
		sparks = transform.GetChild(0).GetComponent<ParticleSystem>();
		core = transform.GetChild(1).GetComponent<ParticleSystem>();

		// Colors
		coreColor = core.main.startColor.color;
		sparksColor = sparks.main.startColor.color;
		smokeColor = smoke.main.startColor.color;

	}

	void Start() {

		if (selectedSkin != null) {
			SetColor(selectedSkin.GetColor());
		}

	}

	public void Play() {

		smoke.Play(true);

	}

	public void Stop() {

		smoke.Stop(true);

	}

	public void SetSkin(Skin skin) {

		selectedSkin = skin;

		// Awake fills smoke, so a skin set before Awake is applied later, in Start.
		if (smoke != null) {
			SetColor(skin.GetColor());
		}

	}

	public void SetColor(Color c) {

		// Reset?
		if (c == new Color(0f, 0f, 0f, 0f)) {

			SetParticleColor(core, coreColor);
			SetParticleColor(sparks, sparksColor);
			SetParticleColor(smoke, smokeColor);

			return;

		}

		// Core
		c.a = coreColor.a;
		SetParticleColor(core, c);

		// Sparks
		c *= 0.8f;
		c.a = sparksColor.a;
		SetParticleColor(sparks, c);

		// Smoke
		c *= 0.25f;
		// Scaling compounds, so smoke gets 0.8 × 0.25 = 0.2 of the input (red 1.0 becomes 0.2),
		// and its alpha is restored from the stored default.
		c.a = smokeColor.a;
		SetParticleColor(smoke, c);

	}

	void SetParticleColor(ParticleSystem p, Color c) {

		ParticleSystem.MainModule m = p.main;
		m.startColor = new ParticleSystem.MinMaxGradient(c);

	}

	public Color GetColor() {

		return core.main.startColor.color;

	}

}
