/*
 * Fades a blocking wait overlay in and out over 0.3 seconds. ShowWaitLoader activates the object
 * and fades alpha to 1; HideWaitLoader fades it to 0, and FadeLoader then disables the object.
 */
using System.Collections;
using UnityEngine;

public class WaitLoader : MonoBehaviour
{
    public CanvasGroup thisPanel;

    public AnimationCurve inCurve;
    public AnimationCurve outCurve;
    #region MONOBHEAVIOR METHODS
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
    }

    void OnDisable()
    {

    }
    #endregion

    public void ShowWaitLoader()
    {
        // Stops a running hide fade, so it cannot finish later and disable the loader that was
        // just shown.
        StopAllCoroutines();
        gameObject.SetActive(true);
        StartCoroutine(FadeLoader(0.3f, 0.0f, 1.0f,inCurve));
    }

    public void HideWaitLoader()
    {
        StartCoroutine(FadeLoader(0.3f, 1.0f, 0.0f,outCurve));
    }

    IEnumerator FadeLoader(float time, float from, float to,AnimationCurve curve)
    {
        float rate = 1.0f / time;
        float i = 0.0f;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            thisPanel.alpha = Mathf.Lerp(from, to, curve.Evaluate(i));
            yield return 0;
        }
        if(to==0.0f)
            gameObject.SetActive(false);
    }
}
