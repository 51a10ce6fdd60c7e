/*
 * A moving hoop that slides along its local x between -bound and bound. Its guide line is turned
 * 90 degrees from the hoop's angle so it lies along that path. The height rules let a static hoop
 * follow 6 above the base value, more than a lateral or vertical one.
 */
using UnityEngine;

public class LateralHoop : MovingHoop<LateralHoop> {

	protected override void SetRandom() {
		base.SetRandom();
		// The line needs this extra turn only for the lateral kind, so that it lies along the x
		// travel.
		line.transform.eulerAngles = new Vector3(0f, 0f, hoop.transform.eulerAngles.z + 90f);
	}

	public override float GetMaxHeight() {
		return 6.5f;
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
		localPosition.x += factor * Time.deltaTime;
		hoop.transform.localPosition = localPosition;
	}

	protected override float GetMovingParameter() {
		return hoop.transform.localPosition.x;
	}

	protected override void SetStartPosition(float rate) {
		// rate in [-1, 1] scales bound: bound 2 and rate -0.5 give x -1.
		hoop.transform.localPosition = new Vector3(bound * rate, hoop.transform.localPosition.y, hoop.transform.localPosition.z);
	}
}
