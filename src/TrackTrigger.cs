using UnityEngine;

/// <summary>
/// A trigger volume of the track that the bike rides into: a checkpoint, the start/finish line or a barrier
/// beside the track.
/// </summary>
public class TrackTrigger : MonoBehaviour
{
    public enum TriggerType
    {
        CheckPoint,
        FinishLine,
        Barrier
    }

    public TriggerType triggerType;

    void OnTriggerEnter(Collider other)
    {
        if (triggerType == TriggerType.CheckPoint)
            DelegateManager.RaiseOnCheckPointReached(transform);
        else if (triggerType == TriggerType.Barrier)
            DelegateManager.RaiseOnGameOver();
        else if (CheckPointsManager.CheckForLapComplete())
            DelegateManager.RaiseOnLapComplete();
        else
            DelegateManager.RaiseOnLapStart();
    }
}
