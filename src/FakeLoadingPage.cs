/*
 * Slides a loading panel up from below the screen with a running spinner, keeps it up until five
 * seconds after Show, then slides it back down. Update drives the motion from shouldSlideIn:
 * SlideIn and SlideOut set the direction and re-enable the component, and Update disables itself
 * once the panel is fully off-screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeLoadingPage : Page<FakeLoadingPage>
{
    private const float SLIDE_SPEED = 10f;
  
    [SerializeField]
    private RectTransform rt;
    
    [SerializeField]
    private Image spinner;
    
    [SerializeField]
    private Animation spinnerAnim;
    
    private int shouldSlideIn; // -1, 0, 1
    private float upTime;

    public override void Show()
    {
        // Starts the panel one full height below its resting y of 0, so the slide-in begins
        // off-screen.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -rt.rect.height);
        // The deadline counts from Show, not from the end of the slide-in, and Update checks it
        // only while the panel is at rest.
        upTime = Time.time + 5;
        SlideIn();
    }

    public override void Hide()
    {
        SlideOut();
        base.Hide();
    }

    private void Update()
    {

        if (shouldSlideIn == 0)
        {

            if (Time.time <= upTime)
            {
                return;
            }

            // On timeout, DelayOut sets the direction to -1, so this same frame falls through into
            // the slide-out branch.
            DelayOut();
        }

        float pos = 0;

        if (shouldSlideIn > 0)
        { // slide in
            // Covers a fixed fraction of the remaining distance each frame: at 60 fps that is 10 ×
            // 1/60 ≈ 1/6, so it eases in and is snapped to 0 once within 0.01.
            pos = Mathf.Lerp(rt.anchoredPosition.y, 0, SLIDE_SPEED * Time.deltaTime);
            if (pos > -0.01f)
            {
                pos = 0;
                shouldSlideIn = 0;
            }

        }
        else
        { // slide out
            float endPos = -rt.rect.height;
            pos = Mathf.Lerp(rt.anchoredPosition.y, endPos, SLIDE_SPEED * Time.deltaTime);
            if (pos < endPos + 0.01f)
            {
                pos = endPos;
                shouldSlideIn = 0;
   
				// Update stays off until SlideIn or SlideOut re-enables the component.
				enabled = false;
                base.Hide();
            }
        }
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, pos);
       
    }

    public void DelayOut(){
        SlideOut();
        //display second chance alert.
		if(Kernel.i.GetState() == Kernel.State.WaitForStart){
            EasyMobile.MobileNativeAlert.ShowOneButtonAlert(LanguageParser.GetTraduction("Second Chance"), LanguageParser.GetTraduction("An error occurred with the video ad. Even so, we give you your second chance."), LanguageParser.GetTraduction("Thanks!"));
		}
    }
    private void SlideIn()
    {
        enabled = true;
        shouldSlideIn = 1;
        spinner.enabled = true;
        spinnerAnim.Play();
        base.Show();
    }

    private void SlideOut()
    {
        enabled = true;
        shouldSlideIn = -1;
        spinner.enabled = false;
        spinnerAnim.Stop();
        self.interactable = false;
        self.blocksRaycasts = false;
        visible = false;
    }
}
