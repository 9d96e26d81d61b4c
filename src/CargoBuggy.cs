/*
 * Drives a wheeled cargo vehicle. Update turns the A/D keys or the GameManager's button flags into
 * a direction string, and FixedUpdate turns that string into motor speeds on every wheel's hinge
 * joint. Because direction is reset to "stop" at the start of every Update, the wheels turn only
 * while a key or button is held. Fuel drains while moving, and steering and door input are ignored
 * once fuel is zero or the body is wrecked. Engine volume follows the measured wheel spin. Speed,
 * rotation, fuel and wreck state are written to the GameManager unless demo is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CargoBuggy : MonoBehaviour
{
    GameManager gameManagerScr;
    /// <summary>
    /// When true, Start skips the GameManager lookup and controlsActive stays false, so Update
    /// never reads input and the buggy cannot be driven.
    /// </summary>
    public bool demo;

    Rigidbody2D rB;

    /// <summary>
    /// Set only through Activate; input handling, the fuel readout and the speed and rotation
    /// readout all require it.
    /// </summary>
    bool active;

    /// <summary>
    /// Written by Update and read by FixedUpdate; holds one of "stop", "left" or "right".
    /// </summary>
    string direction = "stop";

    public GameObject[] door;
    public GameObject doorOpenSFXObj;
    public GameObject doorCloseSFXObj;


    /// <summary>
    /// Holds "open" or "close"; OperateDoor flips it on each call, starting from closed.
    /// </summary>
    string doorState = "close";
    /// <summary>
    /// False for doorTime seconds after each toggle, so holding the door key toggles the doors at
    /// most once every 4 seconds.
    /// </summary>
    bool doorReady = true;
    float doorSpeed = 10.0f;
    float doorTime = 4.0f;

    float doorTimer;

    public GameObject[] wheelObj;

    HingeJoint2D[] wheelJoint;

    public GameObject engineSFXObj;

    AudioSource engineSFX;

    /// <summary>
    /// Fraction of a full tank, from 1 down to a floor of 0.
    /// </summary>
    float fuel = 1.0f;
    public float fuelBurn;

    public float speed;

    bool wrecked;

    float wreckedTimer;

    float viewDist = 60;

    float viewOffset;

    // Start is called before the first frame update
    void Start()
    {
        if (!demo)
        {
            // In demo mode no GameManager is looked up, so gameManagerScr stays null and every
            // path that reads it must be gated by !demo.
            gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        rB = GetComponent<Rigidbody2D>();

        // One joint per wheel in wheelObj order; FixedUpdate indexes both arrays with the same i,
        // so every wheel object needs a HingeJoint2D.
        wheelJoint = new HingeJoint2D[wheelObj.Length];

        for(int i = 0; i < wheelObj.Length; i++)
        {
            wheelJoint[i] = wheelObj[i].GetComponent<HingeJoint2D>();
        }

        engineSFX = engineSFXObj.GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        // Defaults to stopping each frame, so releasing the keys cuts the wheel motors on the next
        // physics step.
        direction = "stop";

        bool controlsActive = false;

        if (!demo)
        {
            controlsActive = gameManagerScr.controlsActive;
        }



        // controlsActive can only be true outside demo mode, so gameManagerScr is never read here
        // while it is null.
        if (active && controlsActive)
        {
            gameManagerScr.fuel = fuel;

            if (fuel > 0 && !wrecked)
            {
                if (Input.GetKey(KeyCode.A) || gameManagerScr.lhsBtn)
                {
                    direction = "left";
                }
                else if (Input.GetKey(KeyCode.D) || gameManagerScr.rhsBtn)
                {
                    direction = "right";
                }

                if (Input.GetKey(KeyCode.H) || gameManagerScr.doorBtn)
                    {
                        if (doorReady)
                        {
                            OperateDoor(true);
                        }
                    }
            }
        }



        // Re-arms the door toggle once the cooldown set in OperateDoor has passed.
        if (!doorReady && Time.time > doorTimer)
        {
            doorReady = true;
        }


        if (direction != "stop")
        {
            // Burn is scaled by 0.1; with fuelBurn 2, driving uses 0.2 of the tank per second, so
            // a full tank lasts 5 seconds.
            fuel -= (fuelBurn * 0.1f) * Time.deltaTime;
        }


        if (fuel < 0)
        {
            fuel = 0;
        }
    }


    private void FixedUpdate()
    {

        if (direction == "left")
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                // JointMotor2D is a struct, so the copy is changed and then assigned back to the
                // joint; without the assignment the wheel would not change.
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = -speed;
                wheelJoint[i].motor = motor;
            }
        }

        if (direction == "right")
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = speed;
                wheelJoint[i].motor = motor;
            }
        }


        if (direction == "stop")
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = 0;
                wheelJoint[i].motor = motor;
            }
        }

        // Summing signed velocities and taking the absolute value afterwards gives the volume.
        // With two wheels at 300 each and speed 500, the result is 600 / (2 × 500) = 0.6, clamped
        // to at most 1.
        float wheelSpin = 0.0f;

        for (int i = 0; i < wheelObj.Length; i++)
        {
            wheelSpin += wheelObj[i].GetComponent<Rigidbody2D>().angularVelocity;
        }

        wheelSpin = Mathf.Abs(wheelSpin);

        wheelSpin /= wheelObj.Length * speed;

        if (wheelSpin > 1.0f)
        {
            wheelSpin = 1.0f;
        }

        engineSFX.volume = wheelSpin;


        if (active && !demo)
        {
            gameManagerScr.playerSpeed = rB.velocity.magnitude;
            gameManagerScr.playerRot = transform.rotation.eulerAngles.z;
        }

    }
    /// <summary>
    /// Toggles both doors between open and closed by reversing their hinge motors, optionally
    /// restarting the matching sound, then starts the cooldown. The door array needs at least two
    /// entries.
    /// </summary>
    public void OperateDoor(bool sound)
    {

        // set to oposite

        string newState;

        // if open then set new to close - vice versa
        if (doorState == "open")
        {
            newState = "close";
        }
        else
        {
            newState = "open";
        }

        // this decides if open or close based on the above assigned which oposite of current


        if (newState == "open")
        {
            Debug.Log("open doors");
            doorState = "open";

            if (door[0].GetComponent<HingeJoint2D>() || door[1].GetComponent<HingeJoint2D>())
            {
                // Deactivating first means a sound that plays on enable starts over. When sound is
                // false, the object is left inactive.
                doorOpenSFXObj.SetActive(false);

                if (sound) {
                    doorOpenSFXObj.SetActive(true);
                }

            }


            //door 1
            if (door[0].GetComponent<HingeJoint2D>())
            {
                JointMotor2D motor = door[0].GetComponent<HingeJoint2D>().motor;
                door[0].GetComponent<HingeJoint2D>().useLimits = false;
                door[0].GetComponent<HingeJoint2D>().motor = motor;
                door[0].GetComponent<HingeJoint2D>().useLimits = true;
                // To open, door 0 runs at negative speed and door 1 at positive speed with torque
                // 100. Closing reverses both signs and uses torque 3000.
                motor.motorSpeed = -doorSpeed;
                motor.maxMotorTorque = 100;
                door[0].GetComponent<HingeJoint2D>().motor = motor;
            }

            //door 2
            if (door[1].GetComponent<HingeJoint2D>())
            {
                JointMotor2D motor = door[1].GetComponent<HingeJoint2D>().motor;
                door[1].GetComponent<HingeJoint2D>().useLimits = false;
                door[1].GetComponent<HingeJoint2D>().motor = motor;
                door[1].GetComponent<HingeJoint2D>().useLimits = true;
                motor.motorSpeed = doorSpeed;
                motor.maxMotorTorque = 100;
                door[1].GetComponent<HingeJoint2D>().motor = motor;
            }

        }//if
        else
        {

            Debug.Log("close doors");
            doorState = "close";

            if (door[0].GetComponent<HingeJoint2D>() || door[1].GetComponent<HingeJoint2D>())
            {
                doorCloseSFXObj.SetActive(false);

                if (sound)
                {
                    doorCloseSFXObj.SetActive(true);
                }

            }



            //door 1
            if (door[0].GetComponent<HingeJoint2D>())
            {
                JointMotor2D motor = door[0].GetComponent<HingeJoint2D>().motor;
                door[0].GetComponent<HingeJoint2D>().useLimits = false;
                door[0].GetComponent<HingeJoint2D>().motor = motor;
                door[0].GetComponent<HingeJoint2D>().useLimits = true;
                motor.motorSpeed = doorSpeed;
                motor.maxMotorTorque = 3000;
                door[0].GetComponent<HingeJoint2D>().motor = motor;
            }

            //door 2
            if (door[1].GetComponent<HingeJoint2D>())
            {
                    JointMotor2D motor = door[1].GetComponent<HingeJoint2D>().motor;
                    door[1].GetComponent<HingeJoint2D>().useLimits = false;
                    door[1].GetComponent<HingeJoint2D>().motor = motor;
                    door[1].GetComponent<HingeJoint2D>().useLimits = true;
                    motor.motorSpeed = -doorSpeed;
                    motor.maxMotorTorque = 3000;
                    door[1].GetComponent<HingeJoint2D>().motor = motor;
            }

        }//if-else

        // Sets the cooldown that Update checks before doorReady is set back to true.
        doorTimer = Time.time + doorTime;
        doorReady = false;

    }//operatedoors

    /// <summary>
    /// Sets active and writes this vehicle's view distance and offset to the GameManager, which it
    /// finds by name even when demo is set.
    /// </summary>
    private void Activate(bool v)
    {
        active = v;

        GameObject.Find("GameManager").GetComponent<GameManager>().playerZoom = viewDist;
        GameObject.Find("GameManager").GetComponent<GameManager>().viewOffset = viewOffset;
    }

    /// <summary>
    /// Only the "body" part wrecks the buggy. After that, Update ignores steering and door input
    /// while still writing fuel to the GameManager.
    /// </summary>
    public void DamageReceiver(string v)
    {
        if (v == "body")
        {
            if (!demo) { gameManagerScr.wrecked = true; }

            wrecked = true;
        }

    }
}
