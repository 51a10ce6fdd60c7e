using System;
using UnityEngine;

/// <summary>
/// Responsible for the animations of the main character.
/// </summary>
[RequireComponent(typeof(AudioSource), typeof(SpriteRenderer))]
public class DunkyAnimation : Singleton<DunkyAnimation>, Kernel.INewGame, Kernel.IContinue, Kernel.IPassHoop, Kernel.IGameOver, Kernel.IBackToMenu
{
    /// <summary>
    /// Plays the wing flap sound.
    /// </summary>
    private AudioSource source;
    
    /// <summary>
    /// Plays the crash sound.
    /// </summary>
    [SerializeField]
    private AudioSource crash;

    /// <summary>
    /// Small smoke emitter.
    /// </summary>
    [SerializeField]
    private ParticleSystem smallSmoke;

    /// <summary>
    /// Medium smoke emitter.
    /// </summary>
    [SerializeField]
    private ParticleSystem mediumSmoke;

    /// <summary>
    /// Emits fire
    /// </summary>
    [SerializeField]
    private ParticleSystem onFire;

    /// <summary>
    /// Used to switch the sprite to transparent in Challenge Mode.
    /// </summary>
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Used to switch the wing sprite to transparent in Challenge Mode.
    /// </summary>
    [SerializeField]
    private SpriteRenderer leftWingRenderer;

    /// <summary>
    /// Used to switch the sprite to transparent in Challenge Mode.
    /// </summary>
    [SerializeField]
    private SpriteRenderer rightWingRenderer;

    /// <summary>
    /// Rotates when flapping.
    /// </summary>
    [SerializeField]
    private Transform leftWing;

    /// <summary>
    /// The starting position of the left wing. Needed to reset it after smashing into a wall.
    /// </summary>
    private Vector3 startLeftWingPosition;

    /// <summary>
    /// The velocity of the left wing after smashing into a wall. Affected by gravity.
    /// </summary>
    private Vector2 leftWingEndVelocity;
    
    /// <summary>
    /// Rotates when flapping.
    /// </summary>
    [SerializeField]
    private Transform rightWing;

    /// <summary>
    /// The starting position of the right wing. Needed to reset it after smashing into a wall.
    /// </summary>
    private Vector3 startRightWingPosition;

    /// <summary>
    /// The velocity of the right wing after smashing into a wall. Affected by gravity.
    /// </summary>
    private Vector2 rightWingEndVelocity;

    /// <summary>
    /// Whether Dunky smashed into a wall.
    /// </summary>
    private bool smashed;

    /// <summary>
    /// How fast Dunky is on fire.
    /// </summary>
    private float targetFireRate;

    /// <summary>
    /// How fast Dunky is currently on fire.
    /// </summary>
    private float fireRate;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        source = GetComponent<AudioSource>();

        startLeftWingPosition = leftWing.transform.localPosition;
        startRightWingPosition = rightWing.transform.localPosition;

        // Prewarm smoke & explosions
        SmokePuff.Get().transform.position = new Vector3(0, 1000, 0);
        Explosion.Get().transform.position = new Vector3(0, 1000, 0);
        BigExplosion.Get().transform.position = new Vector3(0, 1000, 0);
    }

    private void RestartPositions()
    {
        // Restart position
        transform.eulerAngles = Vector3.zero;

        // Rejoin wings
        leftWing.parent = transform;
        rightWing.parent = transform;

        leftWing.localPosition = startLeftWingPosition;
        leftWing.localEulerAngles = Vector3.zero;

        rightWing.localPosition = startRightWingPosition;
        rightWing.localEulerAngles = Vector3.zero;
    }

    public void Smash()
    {
        // Guards against repeated collisions so the crash plays once and the wing velocities are
        // not rerolled.
        if (smashed)
            return;
        smashed = true;

        // Play a crash sound
        crash.Play();

        // Unjoin the wings
        leftWing.parent = null;
        rightWing.parent = null;
        
        // Give them a velocity
        var scrollSpeed = Parameters.SampleParameter("Scroll Speed");
        // Wings fly apart sideways, one left and one right, and drift with the scroll speed. Below
        // y 0 they are thrown up at 16–24; otherwise down at 5–13.
        leftWingEndVelocity = new Vector2(
            -(UnityEngine.Random.value * 2f) - 1f + scrollSpeed,
            transform.position.y < 0 ? UnityEngine.Random.value * 8f + 16f : -UnityEngine.Random.value * 8f - 5f);
        rightWingEndVelocity = new Vector2(
            (UnityEngine.Random.value * 2f) + 1f + scrollSpeed,
            transform.position.y < 0 ? UnityEngine.Random.value * 8f + 16f : -UnityEngine.Random.value * 8f - 5f);
    }

    public void Flap()
    {
        // Hold wings until Dunky starts sinking again
        leftWing.transform.localEulerAngles = new Vector3(0f, 0f, 150f);
        rightWing.transform.localEulerAngles = new Vector3(0f, 0f, 150f);

        // Play the flap sound
        source.Play();
    }

    private void Update()
    {
        // Animate fire
        var changeSpeed = 5f;
        var diff = targetFireRate - fireRate;
        // The dead zone of 0.01 stops material writes once the rate has settled.
        if (diff > 0.01f || diff < -0.01f)
        {
            // Exponential easing at 5 per second toward the target; e.g. from 1 to 0 it drops
            // about 8% per frame at 60 fps.
            fireRate += diff*Time.deltaTime*changeSpeed;
            spriteRenderer.material.SetFloat("_FireRate", fireRate);
            leftWingRenderer.material.SetFloat("_FireRate", fireRate);
            rightWingRenderer.material.SetFloat("_FireRate", fireRate);
        }

        if (smashed)
        {
            // Gravity for the wings
            leftWingEndVelocity.y += Parameters.SampleParameter("Gravity")*Time.deltaTime;
            rightWingEndVelocity.y += Parameters.SampleParameter("Gravity")*Time.deltaTime;

            // Move them
            leftWing.position += Time.deltaTime*new Vector3(leftWingEndVelocity.x, leftWingEndVelocity.y, 0f);
            // The wings spin in opposite directions at 180 degrees per second while falling.
            leftWing.eulerAngles += new Vector3(0f, 0f, 180f*Time.deltaTime);

            rightWing.position += Time.deltaTime*new Vector3(rightWingEndVelocity.x, rightWingEndVelocity.y, 0f);
            rightWing.eulerAngles += new Vector3(0f, 0f, -180f*Time.deltaTime);
        }
        else
        {
            // Pull the wings back into position
            leftWing.transform.localEulerAngles = Vector3.Lerp(
                leftWing.transform.localEulerAngles, Vector3.zero, 5f*Time.deltaTime);
            rightWing.transform.localEulerAngles = Vector3.Lerp(
                rightWing.transform.localEulerAngles, Vector3.zero, 5f*Time.deltaTime);
        }
    }

    public void OnNewGame()
    {
        RestartPositions();
        smashed = false;

        // Challenges marked invisible hide the body sprite; the wings stay shown.
        spriteRenderer.enabled = Kernel.i.IsEndless() || !Kernel.i.GetChallenge().invisible;
    }

    public void OnContinue()
    {
        // A continue resets the same state as a new game: wings rejoin and the smash flag clears.
        OnNewGame();
    }

    public void OnHoopPassed(int swish)
    {
        SetOnFire(swish);
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        // A game over of type NEW_GAME leaves the fire running.
        if (type != Kernel.GameOverType.NEW_GAME)
            StopFire();
    }

    public void OnBackToMenu()
    {
        StopFire();
    }

    private void SetOnFire(int swish)
    {
        // Swish levels escalate: 2 small smoke, 3 medium smoke, 4 and above fire. Values below 2
        // change nothing, so the smoke keeps playing.
        if (swish == 2)
        {
            smallSmoke.Play(true);
        }
        else if (swish == 3)
        {
            smallSmoke.Stop(true);
            mediumSmoke.Play(true);
        }
        else if (swish >= 4)
        {
            mediumSmoke.Stop(true);

            // On fire!
            StartFire();
        }
    }

    private void StartFire()
    {
        targetFireRate = 1f;
        // The fire rate jumps straight to full instead of easing in, and the materials are set
        // here because Update sees no difference to ease.
        fireRate = 1f;

        spriteRenderer.material.SetFloat("_FireRate", fireRate);
        leftWingRenderer.material.SetFloat("_FireRate", fireRate);
        rightWingRenderer.material.SetFloat("_FireRate", fireRate);

        onFire.Play(true);

        GameCamera.i.Shake(.01f, 40f, 0.02f);
    }

    public void StopFire()
    {
        // Only the target drops, so Update fades the fire out instead of cutting it.
        targetFireRate = 0f;

        onFire.Stop(true);
        smallSmoke.Stop(true);
        mediumSmoke.Stop(true);
    }
}
