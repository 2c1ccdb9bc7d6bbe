/*
 * Tracks which checkpoints were passed during a lap in static lists, so other code can ask
 * CheckForLapComplete without a reference. Checkpoints arrive through the checkpoint event, and
 * the set is cleared on each lap start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckPointsManager : MonoBehaviour
{
    public List<Transform> allCheckPoints;
    public static List<Transform> completedCheckPoints;
    public static List<Transform> listOfCheckPoints;

    void Start()
    {
        completedCheckPoints = new List<Transform>();
        // This is the same list object as the inspector field. Start must have run before
        // CheckForLapComplete, or both lists are null.
        listOfCheckPoints = allCheckPoints;
    }

    void OnEnable()
    {
        DelegateManager.onCheckPointReached += OnCheckPointReached;
        DelegateManager.onLapStart += DelegateManager_onLapStart;
    }

    void OnDisable()
    {
        DelegateManager.onCheckPointReached -= OnCheckPointReached;
        DelegateManager.onLapStart -= DelegateManager_onLapStart;
    }

    void OnCheckPointReached(Transform checkPoint)
    {
        // Duplicates are ignored, so passing one checkpoint twice counts once.
        if (!completedCheckPoints.Contains(checkPoint))
            completedCheckPoints.Add(checkPoint);
    }

    void DelegateManager_onLapStart()
    {
        completedCheckPoints.Clear();
    }

    public static bool CheckForLapComplete()
    {
        for (int i = 0; i < listOfCheckPoints.Count; i++)
        {
            if (!completedCheckPoints.Contains(listOfCheckPoints[i]))
                return false;
        }
        return true;
    }
}
