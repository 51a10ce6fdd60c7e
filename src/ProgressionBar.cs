/*
 * Shows a value out of a maximum as a tinted fill and a "value / max" label. SetValue clamps the
 * value and turns it into a 0–1 rate. It colours the fill through SampleColor, then sets either
 * the Image fill amount or the fill rect's size and position.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ProgressionBar : MonoBehaviour
{
    /* PROPERTIES */
    private RectTransform rectTransform;
    [SerializeField] Image fill;
    RectTransform fillTransform;
    [SerializeField] Text amount;
    public bool isNewDesign = false;
    private static readonly Color[] colorGradient = new[] { new Color(0.9059f, 0.6118f, 0.1294f), new Color(0.8902f, 0.9137f, 0.3059f), new Color(0.4667f, 0.9137f, 0.3098f) };


    /* METHODS */
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        fillTransform = fill.GetComponent<RectTransform>();
    }

    public void SetValue(int value, int max)
    {
        if (value <= 0)
        {
            fill.enabled = false;
            amount.text = $"0 / {max}";
            return;
        }

        if (value > max) value = max;

        float rate = value * 1f / max;
        fill.color = SampleColor(rate);
        fill.enabled = true;

        if (isNewDesign)
        {
            fill.fillAmount = rate;
        }
        else
        {
            Vector2 ftSizeDelta = fillTransform.sizeDelta;
            Vector3 ftPos = fillTransform.anchoredPosition;
            // For a 200×20 bar this is 90. At rate 0.75 the fill moves to -22.5 and gets width 20
            // + 180·0.75 = 155, so its left edge stays at -100 and it is never narrower than the
            // bar's height.
            ftPos.x = (rectTransform.sizeDelta.x - rectTransform.sizeDelta.y) * 0.5f;
            ftPos.x = -ftPos.x + rate * ftPos.x;
            fillTransform.anchoredPosition = ftPos;
            ftSizeDelta.x = rectTransform.sizeDelta.y + (rectTransform.sizeDelta.x - rectTransform.sizeDelta.y) * rate;
            fillTransform.sizeDelta = ftSizeDelta;
        }


        amount.text = $"{value} / {max}";
    }

    public static Color SampleColor(float rate)
    {
        // Rate 0.75 blends halfway between the last two colours, and a full bar turns cyan.
        if (rate < .5f) return Color.Lerp(colorGradient[0], colorGradient[1], rate * 2f);
        else if (rate < 1f) return Color.Lerp(colorGradient[1], colorGradient[2], (rate - .5f) * 2f);
        else return Color.cyan;
    }
}
