using UnityEngine;
using EasyMobile;
using System.Collections;

public class Share : Singleton<Share>
{
	private const string IOS_STORE_LINK = "https://itunes.apple.com/us/app/flappy-dunk/id1235581326";
	private const string ANDROID_STORE_LINK = "https://play.google.com/store/apps/details?id=com.calvevel.fdunk";

	private enum ShareType
	{
		Score,
		Skin,
		Stats,
	}

	#region Custom functions
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.P))
			StartCoroutine(ShareScreenshotProcess(ShareType.Score));
	}

	public void ShareScreenshot(int type)
	{
		CustomAnalytics.i.Shared();
		StartCoroutine(ShareScreenshotProcess((ShareType)type));
	}

	private IEnumerator ShareScreenshotProcess(ShareType type)
	{
		yield return new WaitForEndOfFrame();
		try
		{
			if (type == ShareType.Score)
			{
				MobileNativeShare.ShareScreenshot(
					"screenshot",
					string.Format(LanguageParser.GetTraduction("Hey! I just scored {0} on Flappy Dunk! Try to beat this!"), GameCenter.i.GetScore("Best Score")) + " " + GetStoreLink(),
					"Flappy Dunk"
				);
			}
			else if (type == ShareType.Skin)
			{
				MobileNativeShare.ShareScreenshot(
					"screenshot",
					LanguageParser.GetTraduction("Hey! I just unlocked this new skin on Flappy Dunk! Try to get it, too!") + " " + GetStoreLink(),
					"Flappy Dunk"
				);
			}
			else if (type == ShareType.Stats)
			{
				MobileNativeShare.ShareScreenshot(
					"screenshot",
					LanguageParser.GetTraduction("Hey! Check my stats on Flappy Dunk! Try to beat this!") + " " + GetStoreLink(),
					"Flappy Dunk"
				);
			}
		}
		catch
		{
		}
	}

	public string GetStoreLink()
	{
#if UNITY_IOS
		return IOS_STORE_LINK;
#elif UNITY_ANDROID
		return ANDROID_STORE_LINK;
#else
		return IOS_STORE_LINK;
#endif
	}
	#endregion
}
