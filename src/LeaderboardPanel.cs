/*
 * Grows a leaderboard popup from 0.8 to full scale while fading it in whenever its GameObject is
 * enabled. ClosePopup shrinks it to 0.6 while fading it out, then deactivates it. It has no open
 * method, so it is shown by activating its GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LeaderboardPanel : MonoBehaviour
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
        StartCoroutine(AnimatePanel(.8f, 1f, 0, 1f, inCurve));
    }

    void OnDisable()
    {
    }


    public void ClosePopup()
    {
        StartCoroutine(AnimatePanel(1f, 0.6f, 1f, 0f, outCurve));
    }

    IEnumerator AnimatePanel(float from, float to, float fromAlpha, float toAplha, AnimationCurve curve)
    {
        // rate turns animationTime seconds into progress per second; 0.25 s gives 4 per second,
        // about 15 frames at 60 fps.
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
        targetAnimationTransform.localScale = Vector3.one * to;
        thisPanel.alpha = toAplha;
        if (toAplha == 0)
            gameObject.SetActive(false);
    }
}
