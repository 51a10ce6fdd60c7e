/*
 * On click, waits until the frame is fully rendered, then shares a screenshot with a translated
 * message and store link, ignoring any share error.
 */
using EasyMobile;
using System.Collections;
using UnityEngine;

public class ShareSkinButton : SingletonButton<ShareSkinButton> {

	protected override void OnClick() {

		StartCoroutine(ShareScreenshot());

	}

	IEnumerator ShareScreenshot() {

		yield return new WaitForEndOfFrame();

		try {
			MobileNativeShare.ShareScreenshot("screenshot", $"{LanguageParser.GetTraduction("Hey! I just unlocked this new skin on Flappy Dunk! Try to get it, too!")} {Share.i.GetStoreLink()}", "Flappy Dunk");
		}
		catch {

		}


	}
}
