/*
 * Non-moving hoop with max spawn height 6.5; the hoop after it may sit 6 (lateral), 5 (vertical)
 * or 7 (other) above the base value.
 */
using UnityEngine;

public class StaticHoop : Hoop<StaticHoop> {

	public override float GetMaxHeight() {
		return 6.5f;
	}

	public override float GetNextMaxHeight(IHoop next) {
		if (next is LateralHoop) {
			return base.GetNextMaxHeight(next) + 6f;
		} else if (next is VerticalHoop) {
			return base.GetNextMaxHeight(next) + 5f;
		} else {
			return base.GetNextMaxHeight(next) + 7f;

		}
	}
}
