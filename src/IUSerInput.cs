using UnityEngine;

/// <summary>
/// A way for the player to orbit the showcase camera: touches on a phone, the mouse in the editor.
/// </summary>
public interface IUSerInput
{
    bool UserInteraction();
    bool IsPinching();
    Vector3 GetSlideDirection();
}
