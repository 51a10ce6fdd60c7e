/*
 * Chooses at launch between going straight to the game and showing a selection menu, based on the
 * serialized version picked in the Inspector. Awake starts a coroutine that waits for the end of
 * the first frame, publishes the version to a static field read through IsUA, and then either
 * loads the "Main" scene or reveals the "ButtonsPage" menu. Menu buttons call SelectScene, which
 * records a test group before loading "Main".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class AppVersion : MonoBehaviour
{
    public enum Version
    {
        Release = 0,
        UA = 1,
    }
    
    [SerializeField] private Version version = Version.Release;
    
    private static Version staticVersion = Version.Release;
    
    [SerializeField] private bool resetOnStart = false;
    
    #region Public Methods.
    
    public static bool IsUA()
    {
        // Reads the static copy, so this returns false until LaunchGame has run, because the
        // static starts at Release.
        return staticVersion == Version.UA;
    }
    #endregion
    
    #region Unity Events.
    
    private void Awake()
    {
        StartCoroutine(LaunchGame());
    }
    #endregion
    
    #region Private Methods.
    
    private IEnumerator LaunchGame()
    {
        yield return new WaitForEndOfFrame();
        
        staticVersion = version;
        
        if(staticVersion == Version.Release)
        {
            LoadGame();
            yield break;
        }
        
        // Only the UA path reaches this point, so a Release build never clears saved preferences.
        if(resetOnStart)
            PlayerPrefs.DeleteAll();
        
        //Access menu.
        CanvasGroup buttonsPage = GameObject.Find("ButtonsPage").GetComponent<CanvasGroup>();
        buttonsPage.alpha = 1;
        buttonsPage.interactable = true;
        buttonsPage.blocksRaycasts = true;
    }
    
    /// <summary>
    /// Modes -1 and 1 to 6 each pick a group; any other value, such as 0 or 7, leaves the current
    /// group unchanged and still loads "Main".
    /// </summary>
    public void SelectScene(int mode)
    {
        switch(mode)
        {
            case -1:
                ABTest.SetGroup(ABTest.Group.None);
                break;
            case 1:
                ABTest.SetGroup(ABTest.Group.Control);
                break;
            case 2:
                ABTest.SetGroup(ABTest.Group.NightMode);
                break;
            case 3:
                ABTest.SetGroup(ABTest.Group.Infinite);
                break;
            case 4:
                ABTest.SetGroup(ABTest.Group.Ads60);
                break;
            case 5:
                ABTest.SetGroup(ABTest.Group.AdsNo5);
                break;
            case 6:
                ABTest.SetGroup(ABTest.Group.FSAfterRV);
                break;
        }
        
        SceneManager.LoadScene("Main");
    }

    private void LoadGame()
    {
        // GetGroup never returns Unassigned, so Release always loads the game; the call also creates
        // the analytics objects.
        if(ABTest.GetGroup() == ABTest.Group.Unassigned)
            return;
            
        SceneManager.LoadScene("Main");
    }
    #endregion
}
