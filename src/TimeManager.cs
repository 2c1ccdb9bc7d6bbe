using UnityEngine;

/// <summary>
/// Counts only while GameManager.isGameRunning, so pausing stops it; it never resets by itself.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public float lapTime;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.isGameRunning)
            TimeCounter();
    }

    void TimeCounter()
    {
        lapTime += Time.deltaTime;
    }

}
