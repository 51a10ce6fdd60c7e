/*
 * Drives a camera that tracks the ball's x during play, then coasts to a stop after game over at
 * the averaged speed of its last frames of play. Kernel calls the new-game, game-over, continue
 * and back-to-menu hooks to reset position, toggle greyscale, and set pixelization, mirroring and
 * ground and ceiling heights for the challenge. Mirroring multiplies the projection matrix by
 * sign-flip scales, and two flags track that matrix state. SyncBanner resizes and shifts the view
 * around an ad banner, and Shake jitters the viewport rect until it fades.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GameCamera : Singleton<GameCamera>, Kernel.INewGame, Kernel.IGameOver, Kernel.IContinue, Kernel.IBackToMenu
{
    /// <summary>
    /// Distance the camera's x stays ahead of the ball while following it, in world units.
    /// </summary>
    public const float BALL_OFFSET = 3.5f;
    /// <summary>
    /// World units per second lost each second while coasting after game over.
    /// </summary>
    private const float DECELERATION = 2.0f;

    private Camera thisCamera;
    /// <summary>
    /// Absolute world x of the viewport's right edge at Awake; GetUpperBound and GetLowerBound add
    /// it to and subtract it from the current camera x.
    /// </summary>
    private float bound;

    private Pixelization pixelization;
    private GreyScale greyscale;

    /// <summary>
    /// Speed the camera coasts at after game over, seeded in OnGameOver from the average of
    /// lastVelocities.
    /// </summary>
    private float finalVelocity;

    /// <summary>
    /// Per-frame camera speeds from the last (up to 10) frames of play, oldest first.
    /// </summary>
    private Queue<float> lastVelocities = new Queue<float>();

    [SerializeField]
    private Transform ground;
    [SerializeField]
    private Transform ceiling;

    // Banner camera properties
    private const float BANNER_RATIO = 0.15625f;
    private float orthoSize = 10.0f;
    /// <summary>
    /// Vertical camera position for the banner: y is offset when not flipped vertically and -offset
    /// when flipped, so the spare band stays on the banner's side of the screen.
    /// </summary>
    private float offset;

    // Flip camera vars
    private bool flippedHorizontally;
    /// <summary>
    /// Both flags mirror the projection matrix's current sign flips; every flip method toggles a
    /// flag together with the matrix, so they must never be changed alone.
    /// </summary>
    private bool flippedVertically;

    // Shake camera
    private float amplitude;
    /// <summary>
    /// Shake speed factor, scaling the time argument of the cosine and sine in LateUpdate.
    /// </summary>
    private float frequency;
    /// <summary>
    /// Amount subtracted from amplitude per second, so a shake lasts amplitude / fadeSpeed seconds.
    /// </summary>
    private float fadeSpeed;

    // Night mode
    private Color baseColor;

    public Camera GetCamera()
    {
        return thisCamera;
    }

    void Awake()
    {
        thisCamera = GetComponent<Camera>();
        // Vector2.one becomes a Vector3 with z = 0, so this is the world point of the viewport's
        // top-right corner.
        bound = thisCamera.ViewportToWorldPoint(Vector2.one).x;
        if (bound < 0) bound = -bound;

        pixelization = GetComponent<Pixelization>();
        greyscale = GetComponent<GreyScale>();

        // Captured before night mode can be applied below, so SetNightMode(false) can later
        // restore the scene's own background colour.
        baseColor = thisCamera.backgroundColor;
        if (PlayerPrefs.GetInt("Night Mode On", 0) == 1)
        {
            SetNightMode(true);
        }
    }

    public float GetUpperBound()
    {
        return bound + transform.position.x;
    }

    public float GetLowerBound()
    {
        return transform.position.x - bound;
    }

    public void OnGameOver(Kernel.GameOverType type)
    {
        if (type != Kernel.GameOverType.Success && greyscale != null)
            greyscale.Enable();

        // Averages the recorded speeds; an empty queue leaves finalVelocity at 0, so the camera
        // does not coast. The queue is cleared so the next game starts with no stale samples.
        finalVelocity = 0.0f;
        foreach (float v in lastVelocities)
        {
            finalVelocity += v;
        }
        if (lastVelocities.Count > 0)
            finalVelocity /= lastVelocities.Count;
        lastVelocities.Clear();
    }

    void LateUpdate()
    {
        if (Kernel.i.GetState() == Kernel.State.Play)
        {
            float x = transform.position.x;
            // Snaps to the ball plus BALL_OFFSET each frame; x is saved first so the step can be
            // turned into a speed.
            transform.position = new Vector3(Dunky.i.GetPosition() + BALL_OFFSET, transform.position.y, transform.position.z);

            // Speed is this frame's x change over deltaTime; once more than 10 samples exist the
            // oldest is dropped, keeping a rolling window for OnGameOver.
            lastVelocities.Enqueue((transform.position.x - x) / Time.deltaTime);
            if (lastVelocities.Count > 10)
                lastVelocities.Dequeue();
        }
        else if (Kernel.i.GetState() == Kernel.State.GameOver)
        {
            // Linear slowdown clamped at zero, so the camera never moves backwards. For example, a
            // finalVelocity of 6 drops by 2 per second and reaches 0 after 3 seconds.
            finalVelocity = Mathf.Clamp(finalVelocity - DECELERATION * Time.deltaTime, 0.0f, float.PositiveInfinity);
            transform.position = new Vector3(transform.position.x + finalVelocity * Time.deltaTime, transform.position.y, transform.position.z);
        }

        // Runs only while a shake is active; on the frame amplitude drops under the threshold it
        // is snapped to 0 and the rect below is rebuilt at the origin, ending the shake cleanly.
        if (amplitude > 0.001f)
        {
            amplitude -= Time.deltaTime * fadeSpeed;
            if (amplitude < 0.001f)
            {
                amplitude = 0.0f;
            }

            // Offsets the viewport rect's x by a cosine and its y by a sine of time, at different
            // rates, so the jitter does not repeat as a simple line.
            thisCamera.rect = new Rect(amplitude * Mathf.Cos(1.52664f * Time.time * frequency), amplitude * Mathf.Sin(1.79246f * Time.time * frequency), 1.0f, 1.0f);
        }
    }

    public void OnNewGame()
    {
        // Each new game starts the camera at x = 0; y and z are kept since they carry the banner
        // offset and flip state.
        transform.position = new Vector3(0, transform.position.y, transform.position.z);

        // Endless mode always uses an unmirrored, unpixelated view with the wide ground and
        // ceiling.
        if (Kernel.i.IsEndless())
        {
            pixelization.enabled = false;

            ResetFlip();

            ground.localPosition = new Vector3(0, -14.5f - transform.position.y, ground.localPosition.z);
            ceiling.localPosition = new Vector3(0, 14.5f - transform.position.y, ceiling.localPosition.z);
        }
        else
        {
            // Pixelization follows the challenge's pixel flag for this run.
            pixelization.enabled = Kernel.i.GetChallenge().pixel;

            // In mirror mode each case flips the horizontal axis relative to the challenge's own
            // setting: Horizontal ends unflipped, Vertical ends flipped both ways, Both ends
            // flipped vertically only, and any other value ends flipped horizontally only. Each
            // branch checks the current flags and applies just the flip that reaches that target.
            if (ChallengesPage.i.IsMirror())
            {
                switch (Kernel.i.GetChallenge().mirror)
                {
                    case Challenge.MirrorMode.Horizontal:
                    {
                        ResetFlip();
                        break;
                    }
                    case Challenge.MirrorMode.Vertical:
                    {
                        if (!flippedHorizontally)
                        {
                            if (!flippedVertically)
                            {
                                FlipBoth();
                            }
                            else
                            {
                                FlipHorizontally();
                            }
                        }
                        else
                        {
                            if (!flippedVertically)
                            {
                                FlipVertically();
                            }
                        }

                        break;
                    }
                    case Challenge.MirrorMode.Both:
                    {
                        if (flippedHorizontally)
                        {
                            if (!flippedVertically)
                            {
                                FlipBoth();
                            }
                            else
                            {
                                FlipHorizontally();
                            }
                        }
                        else
                        {
                            if (!flippedVertically)
                            {
                                FlipVertically();
                            }
                        }

                        break;
                    }
                    default:
                    {
                        if (!flippedHorizontally)
                        {
                            if (flippedVertically)
                            {
                                FlipBoth();
                            }
                            else
                            {
                                FlipHorizontally();
                            }
                        }
                        else
                        {
                            if (flippedVertically)
                            {
                                FlipVertically();
                            }
                        }

                        break;
                    }
                }
            }
            else
            {
                // Without mirror mode the target matches the challenge: Horizontal ends flipped
                // horizontally only, Vertical vertically only, Both both ways, and any other value
                // unflipped.
                switch (Kernel.i.GetChallenge().mirror)
                {
                    case Challenge.MirrorMode.Horizontal:
                    {
                        if (!flippedHorizontally)
                        {
                            if (flippedVertically)
                            {
                                FlipBoth();
                            }
                            else
                            {
                                FlipHorizontally();
                            }
                        }
                        else
                        {
                            if (flippedVertically)
                            {
                                FlipVertically();
                            }
                        }

                        break;
                    }
                    case Challenge.MirrorMode.Vertical:
                    {
                        if (flippedHorizontally)
                        {
                            if (!flippedVertically)
                            {
                                FlipBoth();
                            }
                            else
                            {
                                FlipHorizontally();
                            }
                        }
                        else
                        {
                            if (!flippedVertically)
                            {
                                FlipVertically();
                            }
                        }
                        break;
                    }
                    case Challenge.MirrorMode.Both:
                    {
                        if (!flippedHorizontally)
                        {
                            if (!flippedVertically)
                            {
                                FlipBoth();
                            }
                            else
                            {
                                FlipHorizontally();
                            }
                        }
                        else
                        {
                            if (!flippedVertically)
                            {
                                FlipVertically();
                            }
                        }

                        break;
                    }
                    default:
                    {
                        ResetFlip();
                        break;
                    }
                }
            }

            // Set after the flips because the camera's y, subtracted here, may have just moved
            // between offset and -offset. A narrow challenge places ground and ceiling at ±9
            // instead of ±14.5 relative to that y.
            if (Kernel.i.GetChallenge().narrow)
            {
                ground.localPosition = new Vector3(0, -9.0f - transform.position.y, ground.localPosition.z);
                ceiling.localPosition = new Vector3(0, 9.0f - transform.position.y, ceiling.localPosition.z);
            }
            else
            {
                ground.localPosition = new Vector3(0, -14.5f - transform.position.y, ground.localPosition.z);
                ceiling.localPosition = new Vector3(0, 14.5f - transform.position.y, ceiling.localPosition.z);
            }
        }
    }

    public void OnBackToMenu()
    {
        if (greyscale != null)
            greyscale.Disable();
    }

    public void OnContinue()
    {
        if (greyscale != null)
            greyscale.Disable();

        // Jumps the camera back onto the ball so play resumes from where the ball is rather than
        // where the coasting left it.
        transform.position = new Vector3(Dunky.i.GetPosition() + BALL_OFFSET, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// For the no-ads popup's purchase (NoAdsPopupPage.SetPremium): makes the player premium, so the
    /// banner goes and the view returns to full height.
    /// </summary>
    public void SetPremium()
    {
        Ads.i.BecomePremium();
    }

    public void SyncBanner(float height)
    {
        if (height > 0)
        {
            // Scales the size by screen height over the height left after the banner. For example,
            // with a 1920 px screen and a 150 px banner, 9.7 × 1920 / 1770 ≈ 10.52.
            orthoSize = 9.7f * Screen.height / (Screen.height - height);
            // Applied now because PixelUnitToWorldUnit below converts at the camera's current
            // size; with the values above, 75 px becomes about 0.82 world units.
            SetOrthographicSize(orthoSize);
            // Half the banner height in world units at the new size, negative so the camera sits
            // lower and the spare band falls at the bottom of the screen.
            offset = -PixelUnitToWorldUnit(height * 0.5f);
        }
        else
        {
            orthoSize = 10;
            offset = 0;
        }

        // Covers the no-banner case, where the size only changes here.
        SetOrthographicSize(orthoSize);
        // The sign of offset follows the vertical flip, matching FlipVertically and FlipBoth.
        if (flippedVertically)
        {
            transform.position = new Vector3(transform.position.x, -offset, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, offset, transform.position.z);
        }
    }

    /// <summary>
    /// Converts a vertical pixel length to world units by mapping two screen points pixelAmount
    /// apart; Mathf.Abs makes the result a positive length whichever way they map.
    /// </summary>
    private float PixelUnitToWorldUnit(float pixelAmount)
    {
        float pointA = thisCamera.ScreenToWorldPoint(new Vector3(0, pixelAmount, 0)).y;
        float pointB = thisCamera.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;
        return Mathf.Abs(pointA - pointB);
    }

    private void SetOrthographicSize(float size)
    {
        thisCamera.orthographicSize = size;
    }

    /// <summary>
    /// Undoes whichever flips are set, using a single matrix change when both are.
    /// </summary>
    private void ResetFlip()
    {
        if (flippedHorizontally)
        {
            if (flippedVertically)
            {
                FlipBoth();
            }
            else
            {
                FlipHorizontally();
            }
        }
        else
        {
            if (flippedVertically)
            {
                FlipVertically();
            }
        }
    }

    /// <summary>
    /// Post-multiplies the projection by a negative x scale; applying it twice restores the matrix,
    /// which is why the flag is toggled rather than set.
    /// </summary>
    private void FlipHorizontally()
    {
        flippedHorizontally = !flippedHorizontally;

        Matrix4x4 mat = thisCamera.projectionMatrix;
        mat *= Matrix4x4.Scale(new Vector3(-1, 1, 1));
        thisCamera.projectionMatrix = mat;
    }

    /// <summary>
    /// Besides negating y in the projection, moves the camera to the mirrored banner position so
    /// the spare band follows the flipped screen.
    /// </summary>
    private void FlipVertically()
    {
        if (flippedVertically)
        {
            flippedVertically = false;
            transform.position = new Vector3(transform.position.x, offset, transform.position.z);
        }
        else
        {
            flippedVertically = true;
            transform.position = new Vector3(transform.position.x, -offset, transform.position.z);
        }

        Matrix4x4 mat = thisCamera.projectionMatrix;
        mat *= Matrix4x4.Scale(new Vector3(1, -1, 1));
        thisCamera.projectionMatrix = mat;
    }

    /// <summary>
    /// Same as FlipHorizontally followed by FlipVertically, done with one matrix multiply.
    /// </summary>
    private void FlipBoth()
    {
        flippedHorizontally = !flippedHorizontally;
        if (flippedVertically)
        {
            flippedVertically = false;
            transform.position = new Vector3(transform.position.x, offset, transform.position.z);
        }
        else
        {
            flippedVertically = true;
            transform.position = new Vector3(transform.position.x, -offset, transform.position.z);
        }

        Matrix4x4 mat = thisCamera.projectionMatrix;
        mat *= Matrix4x4.Scale(new Vector3(-1, -1, 1));
        thisCamera.projectionMatrix = mat;
    }

    /// <summary>
    /// Starts or restarts a shake; LateUpdate applies it and fades it out, with no effect while
    /// amplitude is at or below 0.001.
    /// </summary>
    public void Shake(float amplitude, float frequency, float fadeSpeed)
    {
        this.amplitude = amplitude;
        this.frequency = frequency;
        this.fadeSpeed = fadeSpeed;
    }

    /// <summary>
    /// Turning it off restores the colour captured in Awake.
    /// </summary>
    public void SetNightMode(bool active)
    {
        if (active)
        {
            thisCamera.backgroundColor = Utility.HexToColor("#1E1E1E");
        }
        else
        {
            thisCamera.backgroundColor = baseColor;
        }
    }
}
