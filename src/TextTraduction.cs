/*
 * Replaces the Text's authored content, used as the lookup key, with its translation once in
 * Awake, uppercased when caps is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextTraduction : MonoBehaviour
{
    /* PROPERTIES */
    private Text text;
    [SerializeField] bool caps;


    /* METHODS */
    void Awake()
    {
        text = GetComponent<Text>();
        text.text = LanguageParser.GetTraduction(text.text);
        if(caps) text.text = text.text.ToUpper();
    }
}
