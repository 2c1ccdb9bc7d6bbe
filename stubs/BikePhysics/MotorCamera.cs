// Stand-in for the bike-physics package's chase camera, which is not to be had: it only keeps the bike that
// BikeSpawnManager hands it; nothing is rendered.
using UnityEngine;

public class MotorCamera : MonoBehaviour
{
    public MotorControl carScript;
    public Transform target;
    public Transform player;
}
