/*
 * Mouse version of IUSerInput: holding the left button counts as a slide, and any scroll-wheel
 * movement counts as a pinch.
 */
using UnityEngine;

public class EditorInputModule : IUSerInput
{
    internal    Vector3     prevMousePosition;
    internal    Vector3     targetFocusPoint;
    public bool UserInteraction()
    {
        if (Input.GetMouseButton(0) || IsPinching())
            return true;

        // While nothing is pressed, prevMousePosition follows the cursor, so a drag is measured
        // from where the press began.
        prevMousePosition = Input.mousePosition;
        return false;
    }

    public bool IsPinching()
    {
        if (Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0)
        {
            targetFocusPoint = Input.mousePosition;
            // z of 10 is the depth that ScreenToWorldPoint uses, giving a point 10 units in front
            // of the camera.
            targetFocusPoint.z = 10;
            return true;
        }
        return false;
    }

    public Vector3 GetSlideDirection()
    {
        // Computed as previous minus current, so dragging right gives negative x.
        // prevMousePosition stays fixed during the hold, so the vector grows with the total drag
        // distance.
        Vector3 finalDirection = prevMousePosition - Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
            prevMousePosition = Input.mousePosition;

        return finalDirection;

    }

    public float GetPinchFactor()
    {        
        // Negated, so scrolling up yields a negative factor.
        return -Input.GetAxis("Mouse ScrollWheel");
    }

    public Vector3 GetTargetZoomPosition()
    {
        return Camera.main.ScreenToWorldPoint(targetFocusPoint);
    }
}
