/*
 * Moves the truck each frame without physics: the accelerator and gear set a target speed, the
 * speed eases toward it, the truck steps along its forward axis, and it yaws in proportion to its
 * speed. The controlsUI object must exist when Start runs, and Update does nothing while the game
 * is paused or stopped.
 */
using UnityEngine;

/// <summary>
/// Drives the player's truck from the on-screen controls: the pedals, the gear, and the turn
/// buttons or the steering wheel.
/// </summary>
public class Car : MonoBehaviour
{
    public float motorInput;
    public float motorSpeed;
    public float topSpeed = 20f;
    public float acceleration = 1.5f;
    public float brakeForce = 30f;
    public float turnSpeed = 20f;

    controls objControls;
    SteeringControl objStrControl;

    void Start()
    {
        objControls = GameObject.Find("controlsUI").GetComponent<controls>();
        objStrControl = objControls.trSteering.GetComponent<SteeringControl>();
    }

    void Update()
    {
        if (gameplay.isPaused || gameplay.isGameStopped)
        {
            return;
        }
        bool isReversing = objControls.isAccelerate && !controls.isGearFwd;
        if (objControls.isAccelerate)
        {
            // motorInput keeps its last value when no pedal is held, so letting go of the
            // accelerator does not slow the truck; only the brake sets it back to zero.
            motorInput = controls.isGearFwd ? 1 : -1;
        }
        if (isReversing && !objControls.auTruckReverse.isPlaying)
        {
            objControls.auTruckReverse.Play();
        }
        else if (!isReversing && objControls.auTruckReverse.isPlaying)
        {
            objControls.auTruckReverse.Stop();
        }

        if (objControls.isBrake)
        {
            motorInput = 0;
            motorSpeed = Mathf.MoveTowards(motorSpeed, 0, brakeForce * Time.deltaTime);
        }
        motorSpeed = Mathf.Lerp(motorSpeed, motorInput * topSpeed, acceleration * Time.deltaTime);
        transform.position += transform.forward * motorSpeed * Time.deltaTime;

        // A positive wheel angle turns left, as the left button does.
        float steer = 0;
        if (objControls.trSteering.gameObject.activeInHierarchy)
        {
            steer = -objStrControl.wheelAngle / objStrControl.maximumAngle;
        }
        else if (objControls.isTurnLeft)
        {
            steer = -1;
        }
        else if (objControls.isTurnRight)
        {
            steer = 1;
        }
        // Turning scales with speed over top speed. For example, with steer 1, sensitivity 1,
        // turnSpeed 20 and motorSpeed 10 of 20, the truck turns 10 degrees a second; a negative
        // speed while reversing flips the direction.
        float turn = steer * objControls.steeringSensitivityValue * turnSpeed * (motorSpeed / topSpeed) * Time.deltaTime;
        transform.rotation = transform.rotation * Quaternion.Euler(0, turn, 0);
    }
}
