/*
 * Drives a physics buggy from keys or on-screen buttons read through the GameManager. Update turns
 * input into a direction string, a lifter motor speed and magnet toggles. FixedUpdate applies the
 * direction to every wheel hinge motor, sets engine volume and writes the lifter motor back to its
 * joint. Fuel drains while driving and is mirrored to the GameManager, which also gets speed and
 * rotation each physics step. A "tank" hit marks the buggy wrecked, plays an alarm and reports the
 * wreck four seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagBuggy : MonoBehaviour
{
    GameManager gameManagerScr;
    /// <summary>
    /// When true, Start skips the GameManager lookup, so controlsActive stays false and the input
    /// block never runs.
    /// </summary>
    public bool demo;

    Rigidbody2D rB;
    /// <summary>
    /// Written by Update and read by FixedUpdate; holds "stop", "left" or "right".
    /// </summary>
    string direction = "stop";
    bool active;
    float fuel = 1f;

    float viewDist = 25f;

    public GameObject[] wheelObj;
    HingeJoint2D[] wheelJoint;

    public GameObject engineSFXObj;
    public GameObject lifterObj;
    HingeJoint2D lifterJoint;
    /// <summary>
    /// Copy of the lifter joint's motor struct; Update edits its speed and FixedUpdate assigns it
    /// back, because changing the copy alone does not move the joint.
    /// </summary>
    JointMotor2D lifterMotor;
    public float lifterSpeed;
    AudioSource engineSFX;

    public float fuelBurn;
    public float speed;
    float viewOffset;

    bool wrecked;
    float wreckedTimer;

    // Start is called before the first frame update
    void Start()
    {
        // In demo mode gameManagerScr stays null.
        if(!demo)
        gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
        rB = GetComponent<Rigidbody2D>();
        emergencySFX = GetComponent<AudioSource>();

        wheelJoint = new HingeJoint2D[wheelObj.Length];
        for (int i = 0; i < wheelObj.Length; i++)
        {
            wheelJoint[i] = wheelObj[i].GetComponent<HingeJoint2D>();
        }

        engineSFX = engineSFXObj.GetComponent<AudioSource>();

        lifterJoint = lifterObj.GetComponent<HingeJoint2D>();
        lifterMotor = lifterJoint.motor;
    }

    // Update is called once per frame
    void Update()
    {
        // Reset every frame, so the wheels stop unless a drive key or button is held this frame.
        direction = "stop";

        bool controlsActive = false;
        if (!demo)
        {
            controlsActive = gameManagerScr.controlsActive;
        }

        if (active && controlsActive)
        {
            gameManagerScr.fuel = fuel;

            if (fuel > 0 && wrecked == false)
            {


                if (Input.GetKey("a") || gameManagerScr.lhsBtn)
                {
                    direction = "left";
                }
                else if (Input.GetKey("d") || gameManagerScr.rhsBtn)
                {
                    direction = "right";
                }

                if (Input.GetKey("q") || gameManagerScr.lhsDirBtn)
                {
                    // The lifter is kept between -180 and 0 degrees of joint angle: q or the left
                    // button drives it negative until -180, e or the right button drives it
                    // positive until 0, and with neither it halts.
                    if (lifterJoint.jointAngle > -180)
                    {
                        lifterMotor.motorSpeed = -lifterSpeed;
                    }
                    else
                    {
                        lifterMotor.motorSpeed = 0;
                    }
                }
                else if (Input.GetKey("e") || gameManagerScr.rhsDirBtn)
                {
                    if (lifterJoint.jointAngle < 0)
                    {
                        lifterMotor.motorSpeed = lifterSpeed;
                    }
                    else
                    {
                        lifterMotor.motorSpeed = 0;
                    }
                }
                else
                {
                    lifterMotor.motorSpeed = 0;
                }

                // A press only acts while magnetActive is true; it toggles the magnet off and
                // starts a cooldown of magnetTime seconds.
                if (Input.GetKey("r") || gameManagerScr.magnetBtn)
                {
                    if (magnetActive == true)
                    {
                        magnetObj.SendMessage("SetMagnet");
                        magnetActive = false;
                        magnetTimer = Time.time + magnetTime;
                    }
                }
            }            
        }

        // When the cooldown passes, a second SetMagnet toggles the magnet back on; this sits
        // outside the control check, so a released magnet re-arms even after controls are
        // disabled.
        if (!magnetActive)
        {
            if (Time.time > magnetTimer)
            {
                magnetObj.SendMessage("SetMagnet");
                magnetActive = true;
            }
        }
        

        if (direction != "stop")
        {
            // Burns fuelBurn * 0.1 per second of driving; with fuelBurn 1 the full tank of 1 lasts
            // 10 seconds.
            fuel -= fuelBurn * 0.1f * Time.deltaTime;
        }

        if (fuel < 0)
        {
            fuel = 0;
        }

        // The GameManager learns of the wreck only after the 4-second delay set in DamageReceiver.
        if(wrecked && !demo)
        {
            if(Time.time > wreckedTimer)
            {
                gameManagerScr.wrecked = true;
            }
        }


    }

    private void FixedUpdate() {

        if(direction == "left")
        {
            for(int i = 0; i < wheelObj.Length; i++)
            {
                // JointMotor2D is a struct, so it is copied, changed and assigned back for the new
                // speed to apply.
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = -speed;
                wheelJoint[i].motor = motor;
            }
        }
        else if(direction == "right")
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = speed;
                wheelJoint[i].motor = motor;
            }
        }
        else
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = 0;
                wheelJoint[i].motor = motor;
            }
        }

        // Engine volume follows wheel spin: the signed angular velocities are summed, made
        // positive, divided by wheel count times speed and capped at 1. With 2 wheels at -400 each
        // and speed 500: 800 / 1000 = 0.8.
        float average = 0;

        for (int i = 0; i < wheelObj.Length; i++)
        {
            average += wheelObj[i].GetComponent<Rigidbody2D>().angularVelocity;
        } 

        average = Mathf.Abs(average);
        average /= wheelObj.Length * speed;
        if (average > 1)
        {
            average = 1;
        }
        engineSFX.volume = average;


        // Only the active, non-demo buggy reports speed and heading; the objective scripts read
        // these GameManager fields.
        if (active && !demo)
        {
            gameManagerScr.playerSpeed = rB.velocity.magnitude;
            gameManagerScr.playerRot = transform.rotation.eulerAngles.z;
        }

        lifterJoint.motor = lifterMotor;
    }

    /// <summary>
    /// Sets whether this buggy takes input and pushes its view distance and offset to the
    /// GameManager, found by name rather than through gameManagerScr.
    /// </summary>
    void Activate(bool v)
    {
        active = v;
        GameObject.Find("GameManager").GetComponent<GameManager>().playerZoom = viewDist;
        GameObject.Find("GameManager").GetComponent<GameManager>().viewOffset = viewOffset;
    }

    /// <summary>
    /// Only the first "tank" hit counts; the wrecked check stops a later hit from replaying the
    /// alarm or pushing back the 4-second report.
    /// </summary>
    public void DamageReceiver(string v)
    {
       if(v == "tank" && wrecked == false)
        {
            if(wrecked == false)
            {
                StartCoroutine(Emergency());
            }
            wrecked = true;
            wreckedTimer = Time.time + 4f;
        }
    }

    //magnet
    bool magnetActive = true;
    /// <summary>
    /// Toggled by message, so this object needs a SetMagnet method; magnetActive mirrors whether it
    /// is on.
    /// </summary>
    public GameObject magnetObj;
    float magnetTimer;
    public float magnetTime;

    IEnumerator Emergency()
    {
        yield return new WaitForSeconds(0.5f);
        emergencySFX.Play();
    }

    AudioSource emergencySFX;
}
