/*
 * Keeps every live sprite, image or particle renderer of one skin type showing the current skin's
 * graphics. All instances join a static set in Awake. SetSkin pushes a skin's element array and
 * fire mode to the matching instances and, unless it is only a try, stores them per type.
 * Instances whose Start runs later then apply the stored look, picking elements by their own
 * imageIndex and particleSystemImageIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinSprite : MonoBehaviour
{
    private static HashSet<SkinSprite> skinSprites = new HashSet<SkinSprite>();
    private static Dictionary<Skin.SkinType, Image[]> skins = new Dictionary<Skin.SkinType, Image[]>();
    private static Dictionary<Skin.SkinType, int> fireModes = new Dictionary<Skin.SkinType, int>();

    /* PROPERTIES */
    private Image image;
    private SpriteRenderer spriteRenderer;
    [SerializeField] Skin.SkinType type;
    [SerializeField]int imageIndex;
    [SerializeField] private int particleSystemImageIndex = 2;
    [SerializeField] ParticleSystem stars;
    [SerializeField] bool isFire;
    [SerializeField] bool tryable;

    /* METHODS */
    public static void SetSkin(Skin skin, bool isTry = false)
    {
        // Throws when no instance is alive yet, and in that case the per-type store is not
        // updated.
        if (skinSprites.Count == 0) throw new UnityException("No Skin sprite registered !");
        
        if(!isTry)
        {
            if (skins.ContainsKey(skin.GetSkinType()))
            {
                skins[skin.GetSkinType()] = skin.GetElements();
                fireModes[skin.GetSkinType()] = skin.GetFireMode();
            }
            else
            {
                skins.Add(skin.GetSkinType(), skin.GetElements());
                fireModes.Add(skin.GetSkinType(), skin.GetFireMode());
            }
        }
        
        foreach (var skinSprite in skinSprites)
        {
            if(skinSprite.type == skin.GetSkinType())
            {
                // A try leaves the stored skin untouched and changes only instances marked
                // tryable, so a later Start still shows the stored skin.
                if (!isTry || skinSprite.tryable)
                {
                    skinSprite.Set(skin.GetElements());
                    skinSprite.SetFireMode(skin.GetFireMode());
                }
            }
        }
    }

    /// <summary>
    /// Applies a bare element array, storing and applying fire mode 0 for that type.
    /// </summary>
    public static void SetSkin(Skin.SkinType type, Image[] skinElements)
    {
        if (skinSprites.Count == 0) throw new UnityException("No Skin sprite registered !");
        
        if(skins.ContainsKey(type))
        {
            skins[type] = skinElements;
            fireModes[type] = 0;
        }
        else
        {
            skins.Add(type, skinElements);
            fireModes.Add(type, 0);
        }
        
        foreach (var skinSprite in skinSprites)
        {
            if(skinSprite.type == type)
            {
                skinSprite.Set(skinElements);
                skinSprite.SetFireMode(0);
            }
        }
    }

    void Awake()
    {
        skinSprites.Add(this);

        image = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // Runs in Start rather than Awake, so a skin stored by a SetSkin call in another object's
        // Awake is already present. Nothing changes if no skin of this type has been stored.
        if (skins.ContainsKey(type))
        {
            Set(skins[type]);
            SetFireMode(fireModes[type]);
        }
    }

    void OnDestroy()
    {
        skinSprites.Remove(this);
    }

    private void Set(Image[] s)
    {
        if (image != null)
        {
            image.sprite = s[imageIndex].sprite;
        }
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = s[imageIndex].sprite;
        }
        if (stars != null)
        {
            // The particle texture comes from a separate element, index 2 by default.
            stars.GetComponent<ParticleSystemRenderer>().material.SetTexture("_MainTex", s[particleSystemImageIndex].sprite.texture);
        }
    }

    private void SetFireMode(int fireMode)
    {
        if (!isFire) return;

        spriteRenderer.material.SetInt("_FireMode", fireMode);
    }
}
