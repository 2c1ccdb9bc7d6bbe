/*
 * Scales and fades the help popup in each time it is enabled, always showing the mobile help
 * screen and hiding the standalone one. On close it scales and fades out, then deactivates itself.
 * ShowAboutContest enables the about-contest popup and starts this popup's close, so both
 * animations run at once.
 */
using UnityEngine;
using System.Collections;

public class HelpPanel : MonoBehaviour
{
    public Transform targetAnimationTransform;
    public CanvasGroup thisPanel;
    public float animationTime;
    public GameObject standaloneScreen;
    public GameObject mobileScreen;
    public AnimationCurve inCurve;
    public AnimationCurve outCurve;
    public AnimationCurve alphaCurve;

    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    void OnEnable()
    {
        mobileScreen.SetActive(true);
        standaloneScreen.SetActive(false);
        StartCoroutine(AnimatePanel(.8f, 1f, 0, 1f, inCurve));
    }

    void OnDisable()
    {
    }


    public void ClosePopup()
    {
        StartCoroutine(AnimatePanel(1f, 0.6f, 1f, 0f, outCurve));   
    }

    public void ShoPopupMessage()
    {
        // Opening only enables the object; OnEnable then resets the screens and starts the intro.
        gameObject.SetActive(true);
    }

    IEnumerator AnimatePanel(float from, float to, float fromAlpha, float toAplha, AnimationCurve curve)
    {
        float rate = 1f / animationTime;
        float i = 0;
        Vector3 fromScale = Vector3.one * from;
        Vector3 toScale = Vector3.one * to;

        Vector3 diff = toScale - fromScale;
        // With animationTime 0.5 at 60 fps, i grows by about 0.033 per frame, so the loop runs
        // about 30 frames.
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            targetAnimationTransform.localScale = fromScale + diff * curve.Evaluate(i);
            thisPanel.alpha = Mathf.Lerp(fromAlpha, toAplha, alphaCurve.Evaluate(i));
            yield return 0;
        }
        // Sets the exact end state after the last, overshooting step.
        targetAnimationTransform.localScale = Vector3.one * to;
        thisPanel.alpha = toAplha;
        if (toAplha == 0)
            gameObject.SetActive(false);
    }

    public void ShowAboutContest()
    {
        UIManager.Instance.aboutContestPanel.ShowContestPopup();
        ClosePopup();
    }
}
