// Stand-in for the bike-physics package's bike controller, which is not to be had.
using UnityEngine;

public class MotorControl : MonoBehaviour
{
}
