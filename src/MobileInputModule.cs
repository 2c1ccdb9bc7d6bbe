/*
 * Touch version of IUSerInput: any touch counts as interaction, and two or more touches count as a
 * pinch. MaintainTouchPhase records the start positions when the first touch begins,
 * GetSlideDirection measures movement from there, and GetPinchFactor compares the current finger
 * spacing with the spacing at its previous call.
 */
using UnityEngine;

public class MobileInputModule : IUSerInput
{
    internal    Vector2     prevMousePosition;
    internal    Vector3     targetFocusPoint;
    internal    Vector2     startTouchLeft;
    internal    Vector2     startTouchRight;
    internal    float       prevDistance;

    public bool UserInteraction()
    {
        if (Input.touchCount > 0 || IsPinching())
        {
            // Runs on every interacting frame so that the Began phase of the first touch is
            // caught.
            MaintainTouchPhase();
            return true;
        }
            

        return false;
    }

    public bool IsPinching()
    {
        if(Input.touchCount > 1)
        {
            // The focus point comes from Input.mousePosition, not from a touch position, with z 10
            // as the depth for ScreenToWorldPoint.
            targetFocusPoint = Input.mousePosition;
            targetFocusPoint.z = 10;
            return true;
        }
        return false;

    }

    public Vector3 GetSlideDirection()
    {
        // prevMousePosition changes only at Began, so this is the total displacement since the
        // touch started: a start of (100,200) and a current position of (160,200) give (-60,0). At
        // least one touch is required.
        Vector2 finalDirection = prevMousePosition - Input.touches[0].position;
        return finalDirection;

    }

    public float GetPinchFactor()
    {
        // At least two touches are required.
        float dist = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
        // The sign reports the direction: closer fingers return a positive value, wider fingers a
        // negative one, and no change returns 0. The magnitude is the current spacing, not the
        // change, so going from 300 to 280 returns 280.
        if(prevDistance > dist)
        {            
            prevDistance = dist;
            return dist;
        }
        else if(prevDistance < dist)
        {
            prevDistance = dist;
            return -dist;
        }

        return 0;        
        
    }

    public Vector3 GetTargetZoomPosition()
    {
        
        return Camera.main.ScreenToWorldPoint(targetFocusPoint);
    }

    public void     MaintainTouchPhase()
    {
        switch (Input.touches[0].phase)
        {
            case TouchPhase.Began:
                prevMousePosition = Input.touches[0].position;
                startTouchLeft = Input.touches[0].position;
                // The second finger is recorded only if it is already down when the first touch
                // begins.
                if(Input.touchCount > 1)                
                    startTouchRight = Input.touches[1].position;
                break;
            case TouchPhase.Ended:
                break;
            case TouchPhase.Canceled:
                break;
            case TouchPhase.Stationary:
                break;
            case TouchPhase.Moved:
                break;
            default:
                break;
        }
    }
}
