/*
 * Base for singleton UI buttons: Awake runs the singleton setup, then routes the required Button's
 * clicks to the subclass's OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public abstract class SingletonButton<T> : Singleton<T> where T : SingletonButton<T> {

	protected Button button;

	abstract protected void OnClick();

	protected override void Awake() {

		base.Awake();

		button = GetComponent<Button>();

		button.onClick.AddListener(OnClick);

	}

}
