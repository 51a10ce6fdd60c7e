/*
 * Tracks a challenge run's hoops and swishes and ends the run as soon as the challenge can no
 * longer be won. On a new game it shows its lines and collider only for challenges, and turns them
 * off in endless mode. After each hoop or each reported miss it asks the current challenge whether
 * the counts still allow a win, and if they do not, it calls Kernel.GameOver. When a run ends in
 * success it plays a sound, fires its particle systems and shows a completion banner.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider2D))]
public class FinishLine : Singleton<FinishLine>, Kernel.INewGame, Kernel.IPassHoop, Kernel.IGameOver
{
    #region Fields
    private BoxCollider2D myCollider;
    
    [SerializeField] private SpriteRenderer [] lines;
    
    private int swishes = 0;
    private int notSwishes = 0;
    private int hoops = 0;
    
    [SerializeField] private ParticleSystem [] particles;
    [SerializeField] private AudioSource successSound;
    #endregion
    
    #region Unity Events.
    private void Awake()
    {
        myCollider = GetComponent<BoxCollider2D>();
    }
    #endregion
    
    #region Public Methods.
    public void OnNewGame()
    {
        swishes = 0;
        notSwishes = 0;
        hoops = 0;
        
        if(Kernel.i.IsEndless())
        {
            lines[0].enabled = false;
            lines[1].enabled = false;
            myCollider.enabled = false;
        }
        else
        {
            lines[0].enabled = true;
            lines[1].enabled = true;
            myCollider.enabled = true;
        }
    }
    
    public void OnHoopPassed(int swish)
    {
        if(Kernel.i.IsEndless())
            return;
            
        // The value received is Kernel's multiplier, which is at least 2 after a swish and is
        // reset to 1 after a plain hoop, so a value above 1 marks a swish.
        if(swish > 1)
            swishes++;
            
        // Every hoop is counted, including the one that ends the run.
        hoops++;
            
        if(Kernel.i.GetChallenge().CannotWinCondition(swishes, 0))
        {
            // Takes back the swish that made the run lost, so GetSwishes reports the count from
            // before the losing hoop.
            if(swish > 1)
                swishes--;
                
            Kernel.i.GameOver(Dunky.i.GetGameOverType());
        }
    }
    
    public void OnGameOver(Kernel.GameOverType type)
    {
        if(type != Kernel.GameOverType.Success)
            return;
        
        StartCoroutine(PopParticles());
        
        GamePage.i.PlayEventText(LanguageParser.GetTraduction("CHALLENGE COMPLETE!"), new Color(0,0.67f,1));
    }
    
    public void NextIsNotSwish()
    {
        notSwishes++;
        
        if(Kernel.i.GetChallenge().CannotWinCondition(swishes, notSwishes))
        {
            // As in OnHoopPassed, the losing miss is taken back out of the count before the game
            // ends.
            notSwishes--;
            
            Kernel.i.GameOver(Dunky.i.GetGameOverType());
        }
    }
    
    public int GetHoops()
    {
        return hoops;
    }
    
    public int GetSwishes()
    {
        return swishes;
    }
    #endregion
    
    #region Private Methods.
    private IEnumerator PopParticles()
    {
        successSound.Play();
        
        for(int i = 0; i < particles.Length; ++i)
        {
            // Each system waits 0.2 seconds after the previous one. With three systems, the last
            // one starts 0.6 seconds after the sound.
            yield return new WaitForSeconds(0.2f);
            particles[i].Play();
        } 
    }
    #endregion
}
