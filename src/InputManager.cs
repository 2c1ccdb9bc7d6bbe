using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;
    public bool isMobileInput;
    /// <summary>
    /// forwardAccel ranges from -1 (brake) to 1 (accelerate), set each frame by GameplayPanel.
    /// </summary>
    public static float forwardAccel;
    public static bool isBrake;

    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        isMobileInput = true;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
