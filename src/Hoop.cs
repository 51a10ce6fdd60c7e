using System.Collections;
using UnityEngine;

/// <summary>
/// A hoop of the run. Only the active hoop watches the ball: the ball passing down through the ring
/// between its rims calls Kernel.PassHoop, a swish when no rim was touched, and reaching the trigger
/// first ends the run. A pass fades the hoop out and activates the next one.
/// </summary>
public abstract class Hoop<T> : RecyclableMonoBehaviour<T>, IHoop where T : Hoop<T>
{
    /// <summary>
    /// The rims sit at this distance either side of the ring's centre, in the ring's own units.
    /// </summary>
    private const float RIM_OFFSET = 1.25f;
    private const float RIM_RADIUS = 0.15f;
    private const float MAX_RANDOM_ANGLE = 30f;
    protected const float TRIGGER_OFFSET = 3f;

    [SerializeField]
    protected Transform hoop;
    [SerializeField]
    protected Transform trigger;
    [SerializeField]
    protected SpriteRenderer front;
    [SerializeField]
    protected SpriteRenderer back;
    [SerializeField]
    protected Transform net;

    private IHoop next;
    private AbstractHoop settings;
    private bool active;
    private bool touchingRim;
    private bool touched;
    private int bounces;
    private Vector3 lastBall;
    private float lastSide;

    public abstract float GetMaxHeight();

    /// <summary>
    /// The base for the next hoop's height cap: this hoop's own height.
    /// </summary>
    public virtual float GetNextMaxHeight(IHoop next)
    {
        return transform.position.y;
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void SetNext(IHoop next)
    {
        this.next = next;
    }

    public IHoop GetNext()
    {
        return next;
    }

    public void Activate()
    {
        active = true;
        touched = false;
        touchingRim = false;
        bounces = 0;
        Watch();
    }

    public void Pass(int swish)
    {
        active = false;

        // A hoop's triggers change the live values of the challenge it belongs to.
        if (settings != null)
            foreach (ChallengeVolatileProperty property in settings.GetTriggers())
                property.Apply(Kernel.i.GetChallenge());

        // A ball on fire burns the hoop away.
        StartCoroutine(FadeOut(swish >= 4));

        if (next != null)
            next.Activate();
    }

    public virtual void SetFromAbstract(AbstractHoop abstractHoop)
    {
        settings = abstractHoop;
        hoop.transform.eulerAngles = new Vector3(0f, 0f, abstractHoop.angle);
        hoop.transform.localScale = new Vector3(abstractHoop.width, hoop.transform.localScale.y, hoop.transform.localScale.z);
        trigger.localPosition = new Vector3(abstractHoop.fromRight ? -TRIGGER_OFFSET : TRIGGER_OFFSET, 0f, 0f);
    }

    /// <summary>
    /// An endless hoop gets a random tilt.
    /// </summary>
    protected virtual void SetRandom()
    {
        hoop.transform.eulerAngles = new Vector3(0f, 0f, (Random.value * 2f - 1f) * MAX_RANDOM_ANGLE);
    }

    protected virtual IEnumerator FadeOut(bool burn)
    {
        while (front.color.a > 0f)
        {
            Color color = front.color;
            color.a = Mathf.Clamp01(color.a - 2f * Time.deltaTime);
            front.color = color;
            back.color = color;

            if (burn)
            {
                front.material.SetFloat("_DissolveRate", 1 - color.a);
                back.material.SetFloat("_DissolveRate", 1 - color.a);
            }

            net.transform.localScale += Time.deltaTime * Vector3.one;
            yield return null;
        }

        Disable();
    }

    protected override void OnEnabled()
    {
        base.OnEnabled();

        // A hoop from the pool comes back whole, untilted and unlinked.
        front.enabled = true;
        back.enabled = true;
        net.gameObject.SetActive(true);
        front.color = new Color(front.color.r, front.color.g, front.color.b, 1f);
        back.color = new Color(back.color.r, back.color.g, back.color.b, 1f);
        front.material.SetFloat("_DissolveRate", 0f);
        back.material.SetFloat("_DissolveRate", 0f);
        net.transform.localScale = Vector3.one;
        hoop.transform.localPosition = Vector3.zero;
        hoop.transform.localScale = new Vector3(new AbstractHoop().width, 1f, 1f);
        trigger.localPosition = new Vector3(TRIGGER_OFFSET, 0f, 0f);
        next = null;
        settings = null;
        SetRandom();
    }

    protected override void OnDisabled()
    {
        base.OnDisabled();
        active = false;
        StopAllCoroutines();
        front.enabled = false;
        back.enabled = false;
        net.gameObject.SetActive(false);
    }

    /// <summary>
    /// LateUpdate, as moving hoops have an Update of their own, and the engine calls only the most
    /// derived one.
    /// </summary>
    private void LateUpdate()
    {
        if (!active)
            return;

        Vector3 ball = Dunky.i.transform.position;
        Vector3 previous = lastBall;
        float previousSide = lastSide;
        Watch();

        // Positions keep being watched outside play, so a ball moved on a continue crosses nothing.
        if (Kernel.i.GetState() != Kernel.State.Play)
            return;

        float reach = Dunky.i.GetComponent<CircleCollider2D>().radius + RIM_RADIUS;
        bool onRim = Distance(ball, hoop.TransformPoint(new Vector3(-RIM_OFFSET, 0f, 0f))) < reach
            || Distance(ball, hoop.TransformPoint(new Vector3(RIM_OFFSET, 0f, 0f))) < reach;
        if (onRim && !touchingRim)
            TouchRim();
        touchingRim = onRim;

        if (!active || Kernel.i.GetState() != Kernel.State.Play)
            return;

        if (previous.y > 0f && lastBall.y <= 0f && Mathf.Abs(lastBall.x) < RIM_OFFSET)
            Kernel.i.PassHoop(!touched);
        else if (lastSide != previousSide)
            Kernel.i.GameOver(Dunky.i.GetGameOverType());
    }

    /// <summary>
    /// Keeps the ball's place in the ring's frame and its side of the trigger.
    /// </summary>
    private void Watch()
    {
        Vector3 ball = Dunky.i.transform.position;
        lastBall = hoop.InverseTransformPoint(ball);
        lastSide = Mathf.Sign(ball.x - trigger.position.x);
    }

    private void TouchRim()
    {
        bounces++;
        SkinUnlocks.i.CheckHoopBounces(bounces);
        if (touched)
            return;

        touched = true;
        if (!Kernel.i.IsEndless())
            FinishLine.i.NextIsNotSwish();
    }

    private static float Distance(Vector3 a, Vector3 b)
    {
        float x = a.x - b.x, y = a.y - b.y;
        return Mathf.Sqrt(x * x + y * y);
    }
}
