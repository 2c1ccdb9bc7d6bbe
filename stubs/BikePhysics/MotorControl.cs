// Stand-in for the bike-physics package's bike controller, which is not to be had. Plain numbers, no physics:
// while the race runs, the throttle (InputManager.forwardAccel) speeds the bike up along its heading, braking
// slows it to a stop, the phone's tilt turns it, and the HUD shows speed, gear and the needle's angle.
using UnityEngine;

public class MotorControl : MonoBehaviour
{
    public float topSpeed = 25;
    public float acceleration = 8;
    public float braking = 20;
    public float rollingDrag = 2;
    /// <summary>
    /// Turn per metre at full tilt, in radians: a tilt of 0.5 rides a circle of 50 m.
    /// </summary>
    public float steering = 0.04f;
    public float speed;

    void Update()
    {
        if (!GameManager.isGameRunning)
            return;
        float throttle = InputManager.forwardAccel;
        float change = throttle > 0 ? throttle * acceleration : throttle < 0 ? throttle * braking : -rollingDrag;
        speed = Mathf.Clamp(speed + change * Time.deltaTime, 0, topSpeed);
        transform.rotation = transform.rotation * Quaternion.Euler(0, speed * Utility.GetAccelerationInput().x * steering * Mathf.Rad2Deg * Time.deltaTime, 0);
        transform.position = transform.position + transform.forward * speed * Time.deltaTime;

        float kilometresAnHour = speed * 3.6f;
        UIManager.Instance.gameplayPanel.SetSpeed((int)kilometresAnHour);
        UIManager.Instance.gameplayPanel.SetGear(Mathf.Clamp(1 + (int)(kilometresAnHour / 20), 1, 5));
        UIManager.Instance.gameplayPanel.SetLeverLevel(Mathf.Lerp(120, -120, speed / topSpeed));
    }
}
