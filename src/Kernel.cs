/*
 * Runs the game's state machine and sends each game event to every scene script that implements
 * the matching nested interface. Awake collects the listeners for each interface once, sorts them
 * by their Priority attribute, and then runs the progression load pass followed by the apply pass.
 * Its public methods change the state and score, set gravity and time scale from the current
 * challenge or from endless parameters, and then notify the listeners of that event. Update
 * watches network reachability and reports each change.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Executes after scripts at the default order of 0.
/// </summary>
[DefaultExecutionOrder(100)]
public class Kernel : Singleton<Kernel>
{
    public enum State
    {
        Menu = 0,
        WaitForStart = 1,
        Play = 2,
        Pause = 3,
        GameOver = 4,
    }
    
    public enum GameOverType
    {
        Success = 0,
        CanContinue = 1,
        Fail = 2,
        SkipOver = 3,
        NEW_GAME = 4,
    }
    
    /// <summary>
    /// A class with a higher value is notified earlier. Listeners without this attribute count as
    /// 0, so a class marked 5 runs before unmarked ones, which run before one marked -1.
    /// </summary>
    public class Priority : System.Attribute
    {
        private int priority;
        
        public Priority(int priority)
        {
            this.priority = priority;
        }
        
        public int GetPriority()
        {
            return this.priority;
        }
    }
    
    public interface ILoadProgression { void OnLoadProgression(); }
    public interface IApplyProgression { void OnApplyProgression(); }
    public interface INewGame { void OnNewGame(); }
    public interface IStartGame { void OnGameStarted(); }
    public interface IPassHoop { void OnHoopPassed(int swish); }
    public interface IPause { void OnPause(); }
    public interface IUnpause { void OnUnpause(); }
    public interface IGameOver { void OnGameOver(GameOverType type); }
    public interface IContinue { void OnContinue(); }
    public interface IBackToMenu { void OnBackToMenu(); }
    public interface IInternetListener { void OnInternetBroken(); void OnInternetConnected(); }
    
    private State state = State.Menu;
    
    private List<ILoadProgression> loadProgressionList;
    private List<IApplyProgression> applyProgressionList;
    private List<INewGame> newGameList;
    private List<IStartGame> startGameList;
    private List<IPassHoop> passHoopList;
    private List<IPause> pauseList;
    private List<IUnpause> unpauseList;
    private List<IGameOver> gameOverList;
    private List<IContinue> continueList;
    private List<IBackToMenu> backToMenuList;
    private List<IInternetListener> internetList;
    
    private GameOverType lastType = GameOverType.Success;
    private int score = 0;
    private int multiplicator = 1;
    private Challenge challenge;
    
    private bool hasInternet = false;
    
    #region Public Methods.
    public State GetState()
    {
        return state;
    }
    #endregion
    
    #region Unity Events.
    private void Awake()
    {
        // The lists are built only here, so a listener created after Awake is never notified.
        RegisterAll<ILoadProgression>(out loadProgressionList);
        RegisterAll<IApplyProgression>(out applyProgressionList);
        RegisterAll<INewGame>(out newGameList);
        RegisterAll<IStartGame>(out startGameList);
        RegisterAll<IPassHoop>(out passHoopList);
        RegisterAll<IPause>(out pauseList);
        RegisterAll<IUnpause>(out unpauseList);
        RegisterAll<IGameOver>(out gameOverList);
        RegisterAll<IContinue>(out continueList);
        RegisterAll<IBackToMenu>(out backToMenuList);
        RegisterAll<IInternetListener>(out internetList);

        // Every listener loads its progression before any listener applies it, so an apply step
        // can rely on all loaded data.
        for(int i = 0 ; i < loadProgressionList.Count ; ++i)
            loadProgressionList[i].OnLoadProgression();
            
        for(int i = 0 ; i < applyProgressionList.Count ; ++i)
            applyProgressionList[i].OnApplyProgression();
    }
    #endregion
    
    #region Private Methods.
    private void RegisterAll<T>(out List<T> list) where T : class
    {   
        list = new List<T>();
        
        // Every behaviour in the scene is checked against each interface, so one component can
        // appear in several lists.
        MonoBehaviour [] monoBehaviours = FindObjectsOfType<MonoBehaviour>();

        if(monoBehaviours == null || monoBehaviours.Length == 0)
            return;

        for(int i = 0 ; i < monoBehaviours.Length ; ++i)
        {
            MonoBehaviour mono = monoBehaviours[i];
            
            if(mono is T)
                list.Add(mono as T);
        }
        
        // The sort is stable, so listeners with the same priority keep the order in which they
        // were found.
        list = list.OrderByDescending(e => GetPriority(e)).ToList();
    }
    
    private int GetPriority(object e)
    {
        object [] attributes = e.GetType().GetCustomAttributes(true);
        
        for(int i = 0 ; i < attributes.Length ; ++i)
        {
            Priority priority = attributes[i] as Priority;
            
            if(priority != null)
                return priority.GetPriority();
        }
        
        return 0;
    }
    
    private void NewGame()
    {
        // Restores full alpha on every fading sprite, undoing the FadeOut in BackToMenu.
        FadingSprite.FadeIn();
        state = State.WaitForStart;
        
        multiplicator = 1;
        score = 0;
        
        for(int i = 0 ; i < newGameList.Count ; ++i)
            newGameList[i].OnNewGame();
    }
    
    public void StartGame()
    {
        state = State.Play;
        
        for(int i = 0 ; i < startGameList.Count ; ++i)
            startGameList[i].OnGameStarted();
    }
    
    public void Pause()
    {
        state = State.Pause;
        
        for(int i = 0 ; i < pauseList.Count ; ++i)
            pauseList[i].OnPause();
    }
    
    public void Unpause()
    {
        state = State.Play;

        for(int i = 0 ; i < unpauseList.Count ; ++i)
            unpauseList[i].OnUnpause();
    }
    
    public void GameOver(GameOverType type)
    {     
        // Ignored unless a run is being played, or the previous end was CanContinue. This lets a
        // second GameOver follow an ending that offered a continue.
        if(state != State.Play && (lastType != GameOverType.CanContinue))
            return;
            
        state = State.GameOver;
        
        lastType = type;
        
        // Restores normal speed, because a challenge may have changed the time scale. Continue
        // applies the challenge again afterwards.
        Time.timeScale = 1.0f;
        
        for(int i = 0 ; i < gameOverList.Count ; ++i)
            gameOverList[i].OnGameOver(type);
    }
    
    public void BackToMenu()
    {
        FadingSprite.FadeOut();

        PlayerPrefs.Save();
        
        state = State.Menu;
        
        for(int i = 0 ; i < backToMenuList.Count ; ++i)
            backToMenuList[i].OnBackToMenu();
    }
    
    public void PassHoop(bool swish)
    {
        // Consecutive swishes raise the multiplier, capped at 4 except in the Infinite group. Five
        // swishes in a row add 2, 3, 4, 4 and 4, for 17 points. A plain hoop resets the multiplier
        // and adds 1.
        if(swish)
        {
            if(ABTest.GetGroup() == ABTest.Group.Infinite)
                multiplicator++;
            else
                multiplicator = Mathf.Min(multiplicator+1,4);
            
            Device.Vibrate();
        }
        else
        {
            multiplicator = 1;
        }
        
        score += multiplicator;
        
        for(int i = 0 ; i < passHoopList.Count ; ++i)
            passHoopList[i].OnHoopPassed(multiplicator);
    }
    
    public void Continue()
    {
        state = State.WaitForStart;
        
        // Reapplies the challenge's time scale and gravity, which GameOver may have reset.
        ApplyChallenge();
        
        for(int i = 0 ; i < continueList.Count ; ++i)
            continueList[i].OnContinue();
    }
    
    public int GetScore()
    {
        return score;
    }
    
    public Challenge GetChallenge()
    {
        return challenge;
    }
    
    public bool IsEndless()
    {
        return challenge == null;
    }
    
    private void ApplyChallenge()
    {
        if(challenge == null)
        {
            // In endless mode only gravity is set. The time scale is left as it is.
            Physics2D.gravity = new Vector2(0,Parameters.SampleParameter("Gravity"));
        }
        else
        {
            Time.timeScale = challenge.timeScale;
            Physics2D.gravity = new Vector2(0, challenge.gravity);
        }
    }
    
    public void PlayEndless()
    {
        challenge = null;
        
        ApplyChallenge();
        
        NewGame();
    }
    
    public void PlayChallenge(Challenge c)
    {
        challenge = c;
        // Resets the challenge before its values are applied and listeners are notified.
        challenge.Reset();
        
        ApplyChallenge();
        
        NewGame();
    }
    
    private void Update()
    {
        // Fires only when reachability changes. Because the flag starts false, the first frame
        // that has a connection sends OnInternetConnected.
        if(hasInternet && Application.internetReachability == NetworkReachability.NotReachable)
        {
            hasInternet = false;
            
            for(int i = 0 ; i < internetList.Count ; ++i)
                internetList[i].OnInternetBroken();
        }
        else if(!hasInternet && Application.internetReachability != NetworkReachability.NotReachable)
        {
            hasInternet = true;
            
            for(int i = 0 ; i < internetList.Count ; ++i)
                internetList[i].OnInternetConnected();
        }
    }
    #endregion
}
