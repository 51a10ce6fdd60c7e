/*
 * Fades every live sprite carrying this component in or out together. Each instance adds itself to
 * a static set in Awake and removes itself in OnDestroy, so the static FadeIn and FadeOut calls
 * reach all of them. FadeOut turns on Update, which lowers alpha each frame until it reaches zero.
 * FadeIn sets full alpha at once and stops any fade in progress.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class FadingSprite : MonoBehaviour
{
    public const float FADE_SPEED = 1f;
    
    private SpriteRenderer spriteRenderer;
    private static HashSet<FadingSprite> faders = new HashSet<FadingSprite>();
    
    #region Public Methods.
    public static void FadeOut()
    {
        foreach(FadingSprite fs in faders)
            fs.SetInvisible();
    }
    
    public static void FadeIn()
    {
        foreach(FadingSprite fs in faders)
            fs.SetVisible();
    }
    #endregion
    
    #region Unity Events.
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        faders.Add(this);
        // Stays disabled so that Update does nothing until FadeOut enables it.
        enabled = false;
    }
    
    private void OnDestroy()
    {
        faders.Remove(this);
    }
    #endregion
    
    #region Private Methods.
    private void SetVisible()
    {
        enabled = false;
        Color color = spriteRenderer.color;
        color.a = 1f;
        spriteRenderer.color = color;
    }
    
    private void SetInvisible()
    {
        enabled = true;
    }
    
    private void Update()
    {
        Color color = spriteRenderer.color;
        // With FADE_SPEED 1, alpha drops by one per second, so a fully opaque sprite takes about
        // one second to vanish, whatever the frame rate.
        color.a -= FADE_SPEED * Time.deltaTime;
        
        if(color.a < 0)
        {
            enabled = false;
            color.a = 0;
        }
        
        spriteRenderer.color = color;
    }
    #endregion
}
