/*
 * Animates a popup in whenever its GameObject is enabled and animates it out on close, then
 * deactivates it; two more handlers open web pages with Application.OpenURL. Showing only calls
 * SetActive(true), which triggers OnEnable and the intro. Closing runs the same coroutine with
 * outgoing values.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AboutContestPanel : MonoBehaviour
{
    public Transform targetAnimationTransform;
    public CanvasGroup thisPanel;
    public float animationTime;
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
        // Each enable starts at 0.8 scale and zero alpha, then grows to full size and full alpha.
        StartCoroutine(AnimatePanel(.8f, 1f, 0, 1f, inCurve));
    }

    void OnDisable()
    {
    }


    public void ClosePopup()
    {
        StartCoroutine(AnimatePanel(1f, 0.6f, 1f, 0f, outCurve));
    }

    public void ShowContestPopup()
    {
        gameObject.SetActive(true);
    }

    IEnumerator AnimatePanel(float from, float to, float fromAlpha, float toAplha, AnimationCurve curve)
    {
        // rate turns animationTime seconds into progress per second; for example, 0.4 s gives 2.5,
        // which takes about 24 frames at 60 fps.
        float rate = 1f / animationTime;
        float i = 0;
        Vector3 fromScale = Vector3.one * from;
        Vector3 toScale = Vector3.one * to;

        Vector3 diff = toScale - fromScale;
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            targetAnimationTransform.localScale = fromScale + diff * curve.Evaluate(i);
            thisPanel.alpha = Mathf.Lerp(fromAlpha, toAplha, alphaCurve.Evaluate(i));
            yield return 0;
        }
        // The loop's last step overshoots 1, so the exact end values are set here. Only a fade to
        // zero alpha deactivates the object.
        targetAnimationTransform.localScale = Vector3.one * to;
        thisPanel.alpha = toAplha;
        if (toAplha == 0)
            gameObject.SetActive(false);
    }

    public void OnOpenLeaderboardURL()
    {
        Application.OpenURL("http://www.bikefest.example/leaderboard.php");
    }

    public void OnOpenSiteURL()
    {
        Application.OpenURL("http://www.bikefest.example/about-us.php");
    }

}
