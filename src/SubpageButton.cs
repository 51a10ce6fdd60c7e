/*
 * Tab buttons that switch between named subpages of a parent page. Buttons are grouped in a static
 * map keyed by the parent's ISubpagePage component. Select bolds and underlines the clicked
 * button, asks the parent to show its subpage, and resets every other button in the group. The
 * underline doubles as the selected flag that SetNew checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SubpageButton : MonoBehaviour
{
    private static Dictionary<ISubpagePage, HashSet<SubpageButton>> groups = new Dictionary<ISubpagePage, HashSet<SubpageButton>>();

    /* PROPERTIES */
    private Button button;
    [SerializeField] GameObject parentPage;
    private ISubpagePage iParentPage;
    [SerializeField] string subpageName;
    [SerializeField] Font normalFont;
    [SerializeField] Font boldFont;
    [SerializeField] Text text;
    [SerializeField] Image underline;
    [SerializeField] bool isDefault;
    [SerializeField] Text newPinCount;
    [SerializeField] Image newPin;

    /* METHODS */
    void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(Select);

        iParentPage = parentPage.GetComponent<ISubpagePage>();
        if(!groups.ContainsKey(iParentPage))
        {
            groups.Add(iParentPage, new HashSet<SubpageButton>());
        }
        groups[iParentPage].Add(this);
    }

    void Start()
    {
        // Done in Start so that every button of the group has registered in Awake before the
        // others are reset.
        if(isDefault)
        {
            Select();
        }
    }

    public void Select()
    {
        foreach (var subpageButton in groups[iParentPage])
        {
            if (subpageButton == this) subpageButton.Enable();
            else subpageButton.Disable();
        }

        if(newPin != null)
        {
            newPin.enabled = false;
            newPinCount.enabled = false;
        }
    }

    private void Enable()
    {
        text.font = boldFont;
        text.color = new Color(0, 0.5f, 1);
        underline.enabled = true;
        iParentPage.ShowSubpage(subpageName);
    }

    private void Disable()
    {
        text.font = normalFont;
        // Matches NightModeText's night colour so unselected tabs agree with other night-mode
        // texts.
        if (NightModeButton.nightModeOn) text.color = NightModeText.whiteColor;
        else text.color = new Color(0, 0, 0);
        underline.enabled = false;
    }

    public void SetNew(int newSkins)
    {
        // The selected tab never shows a new-items pin, and selecting a tab hides its pin as well.
        if (underline.enabled) return;
        if(newPin != null)
        {
            if(newSkins == 0)
            {
                newPin.enabled = false;
                newPinCount.enabled = false;
            }
            else
            {
                newPin.enabled = true;
                newPinCount.enabled = true;
                newPinCount.text = newSkins.ToString();
            }
        }
    }
}
