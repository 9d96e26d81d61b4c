using UnityEngine;

/// <summary>
/// Runs the elevator's slider motor up or down, handling the joint as LauncherController does.
/// </summary>
public class ElevatorController : MonoBehaviour
{
    public GameObject elevatorObj;
    public float speed;

    void Operate(string direction)
    {
        SliderJoint2D joint = elevatorObj.GetComponent<SliderJoint2D>();
        JointMotor2D motor = joint.motor;
        joint.useLimits = false;
        joint.motor = motor;
        joint.useLimits = true;
        motor.motorSpeed = direction == "up" ? speed : -speed;
        joint.motor = motor;
        joint.useMotor = true;
    }
}
