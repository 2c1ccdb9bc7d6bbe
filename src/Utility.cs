using UnityEngine;

public class Utility
{
    /// <summary>
    /// The device's tilt; x leans left (negative) and right (positive).
    /// </summary>
    public static Vector3 GetAccelerationInput()
    {
        return Input.acceleration;
    }
}
