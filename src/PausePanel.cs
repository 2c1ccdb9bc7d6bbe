/*
 * Drives the pause menu: enabling it fires the Animator's PlayIn trigger. Resume and main-menu
 * fire PlayOut and start Wait, which counts half a second of unscaled time, sets Time.timeScale to
 * 1 and disables the panel. Going to the main menu also clears GameManager.isGameRunning and fades
 * from gameplay to the loader with LoadMainMenu as the callback.
 */
using System.Collections;
using UnityEngine;

public class PausePanel : MonoBehaviour
{
    public Transform targetAnimationTransform;
    public CanvasGroup thisPanel;
    public Animator thisPanelAnimator;
    public float animationTime;

    public AnimationCurve outCurve;
    public AnimationCurve alphaCurve;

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
        thisPanelAnimator.SetTrigger("PlayIn");
    }

    void OnDisable()
    {

    }
    #endregion


    /// <summary>
    /// Uses unscaled delta time, so the animation still advances when Time.timeScale is 0. It ends
    /// by restoring unit scale, setting timeScale to 1 and disabling the panel when the fade target
    /// is alpha 0.
    /// </summary>
    IEnumerator AnimatePanel(float from, float to, float fromAlpha, float toAplha, AnimationCurve curve)
    {
        float rate = 1.0f / animationTime;
        float i = 0.0f;
        Vector3 fromScale = Vector3.one * from;
        Vector3 toScale = Vector3.one * to;
        Vector3 diff = toScale - fromScale;
        while (i < 1.0f)
        {
            i += rate * Time.unscaledDeltaTime;
            targetAnimationTransform.localScale = fromScale + (diff * (curve.Evaluate(i)));
            thisPanel.alpha = Mathf.Lerp(fromAlpha, toAplha, alphaCurve.Evaluate(i));
            yield return 0;
        }
        targetAnimationTransform.localScale = Vector3.one * to;
        thisPanel.alpha = toAplha;
        Time.timeScale = 1.0f;
        targetAnimationTransform.localScale = Vector3.one;
        if(toAplha == 0.0f)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With time 0.5 the rate is 2 per second, so the loop ends after about half a second whatever
    /// Time.timeScale is.
    /// </summary>
    IEnumerator Wait(float time)
    {
        float rate = 1.0f / time;
        float i = 0.0f;
        while (i <1.0f)
        {
            i += rate * Time.unscaledDeltaTime;
            yield return 0;
        }
        Time.timeScale = 1.0f;
        gameObject.SetActive(false);
    }
    public void OnMainMenu()
    {
        Time.timeScale = 1.0f;
        StartCoroutine("Wait", 0.5f);
        thisPanelAnimator.SetTrigger("PlayOut");
        GameManager.isGameRunning = false;
        UIManager.Instance.FadeFromTo(UIManager.Instance.loader.thisPanel, UIManager.Instance.gameplayPanel.thisPanel, UIManager.Instance.loader.LoadMainMenu, false);
        
    }

    public void OnResume()
    {
        GameManager.isGameRunning = true;
        StartCoroutine("Wait", 0.5f);
        thisPanelAnimator.SetTrigger("PlayOut");
    }
}
