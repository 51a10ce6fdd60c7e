/*
 * Base for hoops that swing back and forth; subclasses pick the axis through MoveHoop,
 * GetMovingParameter and SetStartPosition. SetRandom for endless mode, or SetFromAbstract for
 * challenges, moves the hoop's rotation onto the slider, sets the bound, and stretches the line
 * over the travel. They also place the trigger and choose the speed sign and start point. Update
 * then moves the hoop each unpaused frame and reverses at plus or minus bound.
 */
using UnityEngine;
using System.Collections;

public abstract class MovingHoop<T> : Hoop<T> where T : MovingHoop<T> { 
	[SerializeField]
	protected Transform slider;
	[SerializeField]
	protected SpriteRenderer line;
	protected float bound;
	private float factor;

	protected override void OnDisabled () {
		base.OnDisabled();
		line.enabled = false;
		// Restores half alpha after a fade so a reused hoop's line starts half transparent.
		line.color = new Color(line.color.r, line.color.g, line.color.b, .5f);
	}

	protected override void OnEnabled () {
		base.OnEnabled();
		line.enabled = true;
	}

	private void Update() {
		if (Kernel.i.GetState() == Kernel.State.Pause) {
			return;
		}

		MoveHoop(factor);

		// Reversal is checked after moving, so the hoop may overshoot by one frame's step. It
		// flips only while heading toward the exceeded side, so it cannot get stuck flipping.
		if (factor > 0) {
			if (GetMovingParameter() > bound) {
				factor = -factor;
			}
		} else {
			if (GetMovingParameter() < -bound) {
				factor = -factor;
			}
		}
	}

	protected abstract void MoveHoop(float factor);
	protected abstract float GetMovingParameter();
	protected abstract void SetStartPosition(float rate);

	protected override void SetRandom() {
		base.SetRandom();

		// The rotation moves to the slider and the hoop's local rotation is zeroed, so local moves
		// follow the slider's tilted axis.
		slider.transform.eulerAngles = hoop.transform.eulerAngles;
		hoop.transform.localEulerAngles = Vector3.zero;

		bound = 2f;
		// Line length is bound * 2 + 1: bound 2 gives 5, the travel plus one.
		line.transform.localScale = new Vector3(line.transform.localScale.x, bound * 2 + 1, line.transform.localScale.z);
		// Trigger offset is TRIGGER_OFFSET + max(2, (bound + .5) * |sin z|), with z in degrees turned
		// to radians.
		trigger.localPosition = new Vector3(TRIGGER_OFFSET + (Mathf.Max(2f, (bound + .5f) * Mathf.Abs(Mathf.Sin(line.transform.eulerAngles.z * Mathf.Deg2Rad)))), 0f, 0f);

		factor = Random.value > .5f ? Parameters.SampleParameter("Moving Hoop Speed") : -Parameters.SampleParameter("Moving Hoop Speed");
		SetStartPosition(Random.value * 2f - 1f);
	}

	protected override IEnumerator FadeOut(bool burn) {
		while (front.color.a > 0f) {
			Color color = front.color;
			// Alpha falls 2 per second, so a hoop at full alpha fades in half a second and then
			// disables itself.
			color.a = Mathf.Clamp01(color.a - 2f * Time.deltaTime);
			front.color = color;
			back.color = color;

			if (burn) {
				// The dissolve rises as alpha falls, reaching 1 when the hoop is gone.
				float dissolveRate = 1 - color.a;
				front.material.SetFloat("_DissolveRate", dissolveRate);
				back.material.SetFloat("_DissolveRate", dissolveRate);
			}

			line.color = new Color(line.color.r, line.color.g, line.color.b, color.a);
			net.transform.localScale += Time.deltaTime * Vector3.one;
			yield return null;
		}

		Disable();
	}

	public override void SetFromAbstract(AbstractHoop abstractHoop) {
		base.SetFromAbstract(abstractHoop);

		slider.transform.eulerAngles = hoop.transform.eulerAngles;
		hoop.transform.localEulerAngles = Vector3.zero;

		bound = abstractHoop.bound;
		line.transform.localScale = new Vector3(line.transform.localScale.x, bound * 2 + 1, line.transform.localScale.z);
		if (abstractHoop.fromRight) {
			// fromRight mirrors the trigger to the negative x side.
			trigger.localPosition = new Vector3(-TRIGGER_OFFSET - (Mathf.Max(2f, (bound + .5f) * Mathf.Abs(Mathf.Sin(line.transform.eulerAngles.z * Mathf.Deg2Rad)))), 0f, 0f);
		} else {
			trigger.localPosition = new Vector3(TRIGGER_OFFSET + (Mathf.Max(2f, (bound + .5f) * Mathf.Abs(Mathf.Sin(line.transform.eulerAngles.z * Mathf.Deg2Rad)))), 0f, 0f);
		}

		if (abstractHoop.startDirection == "random") {
			factor = Random.value > .5f ? abstractHoop.speed : -abstractHoop.speed;
		} else if (abstractHoop.startDirection == "up" || abstractHoop.startDirection == "right") {
			factor = abstractHoop.speed;
		} else {
			factor = -abstractHoop.speed;
		}

		// A start position below -999 marks a random start.
		if (abstractHoop.startPosition < -999f) {
			SetStartPosition(Random.value * 2f - 1f);
		} else {
			SetStartPosition(abstractHoop.startPosition);
		}
	}
}
