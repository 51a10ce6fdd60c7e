/*
 * Fades a page in once shown, raising self.alpha from 0 at 10 per second, so it reaches 1 in about
 * 0.1 s and then stops updating.
 */
using UnityEngine;

public abstract class FadingInPage<T> : Page<T> where T : FadingInPage<T>
{
	protected override void Awake()
	{
		base.Awake();

		enabled = false;
	}

	public override void Show()
	{
		// Returning early keeps a repeated Show from resetting alpha to zero.
		if (visible)
			return;

		base.Show();

		enabled = true;
		self.alpha = 0f;
	}

	public override void Hide()
	{
		base.Hide();

		enabled = false;
	}

	protected virtual void Update()
	{
		if (visible)
		{
			var alpha = this.self.alpha;
			alpha += 10f*Time.deltaTime;
			if (alpha > 1f)
			{
				alpha = 1f;
				// Disabling stops Update once opaque; Show enables it again.
				enabled = false;
			}
			
			this.self.alpha = alpha;
		}
	}
}
