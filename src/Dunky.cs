using UnityEngine;

/// <summary>
/// The ball. It waits still until the first tap, then moves right at the scroll speed and falls under
/// Physics2D.gravity; each tap flaps it up. The ground or the ceiling smashes it, and the finish line
/// ends a challenge.
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(CircleCollider2D))]
// Notified before the hoops and the camera, so the ball is in place before they look at it.
[Kernel.Priority(100)]
public class Dunky : Singleton<Dunky>, Kernel.INewGame, Kernel.IStartGame, Kernel.IPassHoop, Kernel.IPause,
    Kernel.IUnpause, Kernel.IGameOver, Kernel.IContinue
{
    private Rigidbody2D body;
    private bool continued;

    protected override void Awake()
    {
        base.Awake();
        body = GetComponent<Rigidbody2D>();
        body.simulated = false;
    }

    /// <summary>
    /// The ball's x, which the camera follows.
    /// </summary>
    public float GetPosition()
    {
        return transform.position.x;
    }

    public void Flap()
    {
        if (Kernel.i.GetState() != Kernel.State.Play)
            return;

        float force = Kernel.i.IsEndless() ? Parameters.SampleParameter("Flap Force") : Kernel.i.GetChallenge().flapForce;
        body.velocity = new Vector2(body.velocity.x, force);
        DunkyAnimation.i.Flap();
    }

    /// <summary>
    /// A run can continue once: any endless run, and a challenge that allows it.
    /// </summary>
    public Kernel.GameOverType GetGameOverType()
    {
        if (!continued && (Kernel.i.IsEndless() || Kernel.i.GetChallenge().hasContinue))
            return Kernel.GameOverType.CanContinue;
        return Kernel.GameOverType.Fail;
    }

    private void Update()
    {
        // A challenge's trigger can change the scroll speed mid-run.
        if (Kernel.i.GetState() == Kernel.State.Play)
        {
            float speed = Kernel.i.IsEndless() ? Parameters.SampleParameter("Scroll Speed") : Kernel.i.GetChallenge().scrollSpeed;
            body.velocity = new Vector2(speed, body.velocity.y);
        }
    }

    /// <summary>
    /// The ground and the ceiling are the only solid colliders.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (Kernel.i.GetState() != Kernel.State.Play)
            return;

        DunkyAnimation.i.Smash();
        Kernel.i.GameOver(GetGameOverType());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (Kernel.i.GetState() != Kernel.State.Play || other.GetComponent<FinishLine>() == null)
            return;

        // At the finish every hoop is passed, so the hoops that were not swishes are all the rest.
        Challenge challenge = Kernel.i.GetChallenge();
        int swishes = FinishLine.i.GetSwishes();
        if (challenge.CannotWinCondition(swishes, challenge.GetHoopCount() - swishes))
            Kernel.i.GameOver(GetGameOverType());
        else
            Kernel.i.GameOver(Kernel.GameOverType.Success);
    }

    public void OnNewGame()
    {
        continued = false;
        body.simulated = false;
        body.velocity = new Vector2(0f, 0f);
        // The camera starts at x 0, which is where it follows the ball from.
        transform.position = new Vector3(-GameCamera.BALL_OFFSET, 0f, transform.position.z);
    }

    public void OnGameStarted()
    {
        body.simulated = true;
    }

    public void OnHoopPassed(int swish)
    {
        if (swish >= 4)
            Fever.i.Play();
    }

    public void OnPause()
    {
        body.simulated = false;
    }

    public void OnUnpause()
    {
        body.simulated = true;
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        body.simulated = false;
        Fever.i.Stop();
    }

    /// <summary>
    /// The ball waits again at mid height, before the hoop it still has to pass.
    /// </summary>
    public void OnContinue()
    {
        continued = true;
        body.velocity = new Vector2(0f, 0f);

        float x = transform.position.x;
        Component hoop = HoopSpawner.i.GetCurrentHoop() as Component;
        if (hoop != null)
            x = Mathf.Min(x, hoop.transform.position.x - HoopSpawner.SPAWN_DISTANCE / 2f);
        transform.position = new Vector3(x, 0f, transform.position.z);
    }
}
