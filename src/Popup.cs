/*
 * Shows a titled message popup. ShoPopupMessage stores an optional callback, upper-cases both
 * texts and enables the object, whose OnEnable runs the grow-and-fade-in animation; ClosePopup
 * runs the shrink-and-fade-out animation, which disables the object at the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    public Transform targetAnimationTransform;
    public CanvasGroup thisPanel;
    public Text msgText,titleText;

    public float animationTime;
    public AnimationCurve inCurve;
    public AnimationCurve outCurve;
    public AnimationCurve alphaCurve;

    /// <summary>
    /// Callback run when the popup closes; each ShoPopupMessage call replaces it, so a later
    /// message drops an earlier pending callback.
    /// </summary>
    System.Action endAction;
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
        StartCoroutine(AnimatePanel(0.8f, 1.0f, 0.0f, 1.0f, inCurve));
    }

    void OnDisable()
    {

    }
    #endregion

    public void ClosePopup()
    {
        StartCoroutine(AnimatePanel(1.0f, 0.6f, 1.0f, 0.0f, outCurve));
    }

    public void ShoPopupMessage(string title ,string msg,System.Action axn=null)
    {
        endAction = axn;
        msgText.text = msg.ToUpper();
        titleText.text = title.ToUpper();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Scale is from plus the difference times curve(i): opening goes 0.8 to 1.0, so a curve value
    /// of 0.5 gives 0.9. Scaled Time.deltaTime means this stalls while Time.timeScale is 0.
    /// </summary>
    IEnumerator AnimatePanel(float from,float to,float fromAlpha,float toAplha,AnimationCurve curve)
    {
        float rate = 1.0f / animationTime;
        float i = 0.0f;
        Vector3 fromScale = Vector3.one * from;
        Vector3 toScale = Vector3.one * to;
        Vector3 diff = toScale - fromScale;
        // The callback fires as soon as closing starts, before the fade-out, and only in the
        // closing (alpha 0) direction.
        if (toAplha == 0.0f && endAction != null) endAction();
        while(i<1.0f)
        {
            i += rate * Time.deltaTime;
            targetAnimationTransform.localScale = fromScale + (diff * (curve.Evaluate(i)));
            thisPanel.alpha = Mathf.Lerp(fromAlpha, toAplha, alphaCurve.Evaluate(i));
            yield return 0;
        }
        targetAnimationTransform.localScale = Vector3.one * to;
        thisPanel.alpha = toAplha;
        
        if(toAplha==0.0f)
        {
            gameObject.SetActive(false);
        }
    }
}
