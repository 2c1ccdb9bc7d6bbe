/*
 * Drives the in-race HUD and touch controls. It shows lap and best times, speed, gear and a lever
 * dial, and turns the accelerator and brake buttons into InputManager's shared forwardAccel and
 * isBrake. It also plays the start countdown, which begins when UIManager raises the countdown
 * event; the panel hears that only while enabled. The countdown animates four texts in turn and
 * then raises game start, which starts GameManager's timer. Pausing sets timeScale to zero, which
 * freezes every coroutine here, since all of them step by scaled time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameplayPanel : MonoBehaviour
{
    public CanvasGroup thisPanel;
    public List<GameObject> mobileInputButtons;
    public RectTransform speedoMeterTransform;

    public Text wrongWayIndicator;
    public Text lapTimeText;
    public Text bestTimeText;
    public Text speedText;
    public Text gearText;
    public Transform leverTransform;

    public List<Transform> countDownTransforms;
    public List<Image> countDownBG;
    public AnimationCurve countDownInCurve;
    public AnimationCurve countDownOutCurve;
    public AnimationCurve countDownScaleInCurve;
    public AnimationCurve countDownScaleOutCurve;
    public float countdownWaitTime = .5f;
    public float countDownDisplacement = 500f;
    public float countDownInTime = 0.5f;
    public float countDownOutTime = 0.5f;

    bool isAccel;

    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < mobileInputButtons.Count; i++)
        {
            mobileInputButtons[i].SetActive(true);
        }


        speedoMeterTransform.anchoredPosition = new Vector2(0, 175f);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.isGameRunning)
        {
            lapTimeText.text = GameManager.lapTime.ToString("F2").Replace(".", ":");
            // Accelerate wins over brake when both are held, and with neither held the value drops
            // to 0 at once.
            if (isAccel)
            {
                // Mathf.Lerp clamps its factor, so at 60 fps (factor about 0.33) forwardAccel goes
                // 0, 0.33, 0.56, 0.70 toward 1. A frame of 0.05 s or longer jumps straight to the
                // target.
                InputManager.forwardAccel = Mathf.Lerp(InputManager.forwardAccel, 1, Time.deltaTime * 20f);
            }
            else if (InputManager.isBrake)
            {
                InputManager.forwardAccel = Mathf.Lerp(InputManager.forwardAccel, -1, Time.deltaTime * 20f);
            }
            else
                InputManager.forwardAccel = 0;
        }
    }
    void OnEnable()
    {
        DelegateManager.onStartCountDown += StartCountDown;
        // Uses the key that the last sign-in, finish or crash built; before any, the key is empty and the
        // best shows 0.
        float bestTimeCheck = PlayerPrefs.GetFloat(GameManager.HIGHSCORETEXT, 0f);
        SetStatistics(0, bestTimeCheck);
        wrongWayIndicator.gameObject.SetActive(false);
    }
    void OnDisable()
    {
        DelegateManager.onStartCountDown -= StartCountDown;
    }

    public void OnAccelDown()
    {
        isAccel = true;
    }
    public void OnAccelUp()
    {
        isAccel = false;
    }

    public void OnBreakDown()
    {
        InputManager.isBrake = true;
    }
    public void OnBreakUp()
    {
        InputManager.isBrake = false;
    }
    public void SetSpeed(float speed)
    {
        speedText.text = string.Empty + speed;
    }
    public void SetLeverLevel(float lever)
    {
        leverTransform.localEulerAngles = new Vector3(0, 0, lever);
    }

    public void SetGear(float gear)
    {
        gearText.text = string.Empty + gear;
    }

    public void SetStatistics(float time, float best)
    {
        lapTimeText.text = time.ToString("F2").Replace(".", ":");
        bestTimeText.text = best.ToString("F2").Replace(".", ":");
    }

    public void StartCountDown()
    {
        StartCoroutine("CountDownThread");
        // Raised in the same frame the countdown starts, so the camera animation runs alongside
        // it.
        DelegateManager.RaiseOnAnimateBikerCamera();
    }

    public void ShowWrongWayIndicator()
    {
        StartCoroutine(FadeImage(wrongWayIndicator, .5f, 0f, 1f));
    }

    public void StopWrongWayIndicator()
    {
        StartCoroutine(FadeImage(wrongWayIndicator, .5f, 1f, 0f));
    }

    /// <summary>
    /// With the default fields, each number animates in over 0.5 s, and its out-animation starts
    /// 0.5 s after that in-animation begins. The next number starts 0.1 s later, so game start
    /// comes 3 × 0.6 + 0.5 = 2.3 s after the countdown begins.
    /// </summary>
    IEnumerator CountDownThread()
    {
        StartCoroutine(FadeCountDownBG(.5f, 0, 1f, countDownInCurve));

        // Each text rises from -countDownDisplacement to 0 while growing from 0.5 to 1 and fading
        // in. Its out call moves it on to +countDownDisplacement, shrinks it and fades it out.
        // countDownTransforms needs at least four entries.
        StartCoroutine(CountTextAnimator(countDownTransforms[0], .5f, 1f, -countDownDisplacement, 0, 0f, 1f, countDownInTime, countDownInCurve, countDownScaleOutCurve));
        yield return new WaitForSeconds(countdownWaitTime);
        StartCoroutine(CountTextAnimator(countDownTransforms[0], 1f, .5f, 0, countDownDisplacement, 1, 0, countDownOutTime, countDownOutCurve, countDownScaleInCurve));
        yield return new WaitForSeconds(.1f);

        StartCoroutine(CountTextAnimator(countDownTransforms[1], .5f, 1f, -countDownDisplacement, 0, 0f, 1f, countDownInTime, countDownInCurve, countDownScaleOutCurve));
        yield return new WaitForSeconds(countdownWaitTime);
        StartCoroutine(CountTextAnimator(countDownTransforms[1], 1f, .5f, 0, countDownDisplacement, 1, 0, countDownOutTime, countDownOutCurve, countDownScaleInCurve));
        yield return new WaitForSeconds(.1f);

        StartCoroutine(CountTextAnimator(countDownTransforms[2], .5f, 1f, -countDownDisplacement, 0, 0f, 1f, countDownInTime, countDownInCurve, countDownScaleOutCurve));
        yield return new WaitForSeconds(countdownWaitTime);
        StartCoroutine(CountTextAnimator(countDownTransforms[2], 1f, .5f, 0, countDownDisplacement, 1, 0, countDownOutTime, countDownOutCurve, countDownScaleInCurve));
        yield return new WaitForSeconds(.1f);

        StartCoroutine(CountTextAnimator(countDownTransforms[3], .5f, 1f, -countDownDisplacement, 0, 0f, 1f, countDownInTime, countDownInCurve, countDownScaleOutCurve));
        yield return new WaitForSeconds(countdownWaitTime);
        StartCoroutine(CountTextAnimator(countDownTransforms[3], 1f, .5f, 0, countDownDisplacement, 1, 0, countDownOutTime, countDownOutCurve, countDownScaleInCurve));

        StartCoroutine(FadeCountDownBG(.5f, 1f, 0, countDownOutCurve));

        // Raised without waiting for the last out-animation or the background fade, so the race
        // clock starts as the last number leaves.
        DelegateManager.RaiseOnGameStart();
    }
    /// <summary>
    /// Steps i by Time.deltaTime / time each frame until it reaches 1, changing only local y and
    /// leaving x and z as they are. The target must carry a Text component.
    /// </summary>
    IEnumerator CountTextAnimator(Transform target, float fromScale, float toScale, float fromPos, float toPos, float fromAlpha, float toAlpha, float time, AnimationCurve curve, AnimationCurve scaleCurve)
    {
        float rate = 1f / time;
        float i = 0;
        Text txt = target.GetComponent<Text>();
        Color fromColor = txt.color;
        fromColor.a = fromAlpha;
        Color toColor = txt.color;
        toColor.a = toAlpha;
        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            target.localPosition = new Vector3(target.localPosition.x, Mathf.Lerp(fromPos, toPos, curve.Evaluate(i)), target.localPosition.z);
            target.localScale = Vector3.Lerp(Vector3.one * fromScale, Vector3.one * toScale, scaleCurve.Evaluate(i));
            txt.color = Color.Lerp(fromColor, toColor, countDownInCurve.Evaluate(i));
            yield return 0;
        }
    }

    /// <summary>
    /// Every background image gets the first image's color with the given alpha, so they all end up
    /// the same color.
    /// </summary>
    IEnumerator FadeCountDownBG(float time, float from, float to, AnimationCurve curve)
    {
        float rate = 1f / time;
        float i = 0;
        Color fromColor = countDownBG[0].color;
        fromColor.a = from;
        Color toColor = countDownBG[0].color;
        toColor.a = to;
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            for (int k = 0; k < countDownBG.Count; k++)
            {
                countDownBG[k].color = Color.Lerp(fromColor, toColor, curve.Evaluate(i));
            }
            yield return 0;
        }
    }
    /// <summary>
    /// Fading in from zero activates the text first, and fading out to zero deactivates it after
    /// the last frame. The blend is linear, and Color.Lerp clamps the overshoot past 1.
    /// </summary>
    IEnumerator FadeImage(Text target, float time, float from, float to)
    {
        float rate = 1f / time;
        float i = 0;
        Color fromColor = target.color;
        fromColor.a = from;
        Color toColor = target.color;
        toColor.a = to;
        if (from == 0)
            target.gameObject.SetActive(true);
        while (i < 1f)
        {
            i += rate * Time.deltaTime;
            target.color = Color.Lerp(fromColor, toColor, i);
            yield return 0;
        }
        if (to == 0)
            target.gameObject.SetActive(false);
    }

    public void OnPauseClick()
    {
        // Acts only during a running race: clearing isGameRunning stops the lap timer, and a zero
        // timeScale freezes scaled time.
        if (GameManager.isGameRunning)
        {
            GameManager.isGameRunning = false;
            Time.timeScale = 0;
            UIManager.Instance.pausePanel.gameObject.SetActive(true);
        }
    }
}
