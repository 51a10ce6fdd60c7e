/*
 * A moving hoop that slides along its local y between -bound and bound, with the lowest max spawn
 * height, 4.5. After it the next hoop may be 5 (lateral), 4 (vertical) or 6 (static) above the
 * base value.
 */
using UnityEngine;

public class VerticalHoop : MovingHoop<VerticalHoop> {

	public override float GetMaxHeight() {
		return 4.5f;
	}

	public override float GetNextMaxHeight(IHoop next) {
		if (next is LateralHoop) {
			return base.GetNextMaxHeight(next) + 5f;
		} else if (next is VerticalHoop) {
			return base.GetNextMaxHeight(next) + 4f;
		} else {
			return base.GetNextMaxHeight(next) + 6f;
		}
	}

	protected override void MoveHoop(float factor) {
		Vector3 localPosition = hoop.transform.localPosition;
		// Vertical motion is frame-rate independent: a factor of 3 moves 3 units per second.
		localPosition.y += factor * Time.deltaTime;
		hoop.transform.localPosition = localPosition;
	}

	protected override float GetMovingParameter() {
		return hoop.transform.localPosition.y;
	}

	protected override void SetStartPosition(float rate) {
		// rate in [-1, 1] scales bound: bound 2 and rate 0.5 give y 1.
		hoop.transform.localPosition = new Vector3(hoop.transform.localPosition.x, bound * rate, hoop.transform.localPosition.z);
	}
}
