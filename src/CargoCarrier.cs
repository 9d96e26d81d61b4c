/*
 * Flies a two-engine cargo carrier. Update reads the A/D keys or GameManager buttons into
 * per-engine flags, burns fuel for each lit engine, and toggles the doors and landing feet with a
 * cooldown. FixedUpdate pushes each engine's body along its up axis and starts or stops its flame
 * particles and sound. It also casts a ray below each lit engine to place and scale a
 * ground-scatter effect. Speed, rotation, fuel and wreck state go to the GameManager unless demo
 * is set. Input and fuel readout stop once the carrier is wrecked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CargoCarrier : MonoBehaviour
{
    GameManager gameManagerScr;
    /// <summary>
    /// When true, no GameManager is looked up and controlsActive stays false, so the engines never
    /// fire from input.
    /// </summary>
    public bool demo;

    /// <summary>
    /// Points where engine force is applied and where the ground raycast starts, one per side.
    /// </summary>
    public Transform lhsEnginePos;
    public Transform rhsEnginePos;


    bool active;
    /// <summary>
    /// Reset to false every Update and set only while the key or button is held; FixedUpdate reads
    /// them to apply force and effects.
    /// </summary>
    bool lhsEngine;
    bool rhsEngine;

    /// <summary>
    /// Set by DamageReceiver; blocks all input and fuel readout in Update.
    /// </summary>
    public bool wrecked;

    public float enginePower;
    /// <summary>
    /// Only colliders on these layers count as ground for the scatter raycast.
    /// </summary>
    public LayerMask lM;

    public GameObject lhsEngineSFXObj;
    public GameObject lhsEnginePSObj;
    ParticleSystem lhsEnginePS;
    public GameObject lhsBodyObj;
    Rigidbody2D lhsEngineRB;
    public GameObject lhsEngineScatterObj;
    /// <summary>
    /// One entry per child of the scatter object. FixedUpdate uses index 0 to judge whether the
    /// whole group is emitting, so each scatter object needs at least one child.
    /// </summary>
    ParticleSystem[] lhsEngineScatterPS;

    public GameObject rhsEngineSFXObj;
    public GameObject rhsEnginePSObj;
    ParticleSystem rhsEnginePS;
    public GameObject rhsBodyObj;
    Rigidbody2D rhsEngineRB;
    public GameObject rhsEngineScatterObj;
    ParticleSystem[] rhsEngineScatterPS;

    string doorState = "close";
    bool doorReady = true;
    float doorSpeed = 10.0f;
    float doorTime = 4.0f;

    float doorTimer;

    public GameObject[] door;
    public GameObject doorOpenSFXObj;
    public GameObject doorCloseSFXObj;

    /// <summary>
    /// Starts as "open", so the first gear press raises the feet.
    /// </summary>
    string footState = "open";
    bool footReady = true;
    /// <summary>
    /// Slider motor speed for the feet: positive lowers them and negative raises them.
    /// </summary>
    float footSpeed = 0.5f;
    float footTime = 4.0f;

    float footTimer;

    public GameObject[] foot;
    public GameObject footOpenSFXObj;
    public GameObject footCloseSFXObj;

    float viewDist = 60;

    float viewOffset;

    public float fuelBurn;

    /// <summary>
    /// Fraction of a full tank, from 1 down to a floor of 0.
    /// </summary>
    float fuel = 1.0f;


    /// <summary>
    /// Awake caches components before any Start runs. The child lookups fix the scatter arrays to
    /// the child counts present at that moment.
    /// </summary>
    void Awake()
    {
        // In demo mode gameManagerScr stays null; all uses of it are gated behind !demo.
        if (!demo)
        {
            gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        lhsEngineRB = lhsBodyObj.GetComponent<Rigidbody2D>();
        rhsEngineRB = rhsBodyObj.GetComponent<Rigidbody2D>();

        lhsEnginePS = lhsEnginePSObj.GetComponent<ParticleSystem>();
        rhsEnginePS = rhsEnginePSObj.GetComponent<ParticleSystem>();

        // Sized from the child count; the later loops use childCount again, so children added
        // afterwards would index past the array.
        lhsEngineScatterPS = new ParticleSystem[lhsEngineScatterObj.transform.childCount];

        for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
        {
            lhsEngineScatterPS[i] = lhsEngineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>();
        }

        rhsEngineScatterPS = new ParticleSystem[rhsEngineScatterObj.transform.childCount];

        for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
        {
            rhsEngineScatterPS[i] = rhsEngineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        lhsEngine = false;
        rhsEngine = false;

        bool controlsActive = false;

        if (!demo)
        {
            controlsActive = gameManagerScr.controlsActive;
        }


        // controlsActive can only be true outside demo mode, so the null gameManagerScr is never
        // read here in demo.
        if (active && controlsActive && !wrecked)
        {
            gameManagerScr.fuel = fuel;

            if (fuel > 0)
            {
                // The two engine keys are independent ifs, so holding both fires both engines at
                // once.
                if (Input.GetKey(KeyCode.A) || gameManagerScr.lhsBtn)
                {
                    lhsEngine = true;
                }
                if (Input.GetKey(KeyCode.D) || gameManagerScr.rhsBtn)
                {
                    rhsEngine = true;
                }



                // The feet and doors each have their own ready flag, so both can toggle in the
                // same frame.
                if (Input.GetKey(KeyCode.G) || gameManagerScr.gearBtn)
                {
                    if (footReady)
                    {
                        OperateFoot();
                    }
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

        // Each cooldown re-arms once its timer set in OperateFoot or OperateDoor has passed.
        if (!footReady && Time.time > footTimer)
        {
            footReady = true;
        }

        if (!doorReady && Time.time > doorTimer)
        {
            doorReady = true;
        }



        // Each lit engine burns fuelBurn per second. With fuelBurn 0.05 and both engines on, a
        // full tank lasts 1 / 0.1 = 10 seconds.
        if (lhsEngine)
        {
            fuel -= fuelBurn * Time.deltaTime;
        }

        if (rhsEngine)
        {
            fuel -= fuelBurn * Time.deltaTime;
        }


        if (fuel < 0)
        {
            fuel = 0;
        }
    }
    private void FixedUpdate()
    {
        if (lhsEngine)
        {
            // Force is applied off-centre at the engine position, so it can turn the body as well
            // as lift it.
            lhsEngineRB.AddForceAtPosition(lhsBodyObj.transform.up * enginePower, lhsEnginePos.position);
        }

        if (lhsEngine)
        {
            // Casts straight down from the engine relative to its body, with no length limit. If
            // nothing on layer mask lM is hit, the scatter effects are neither moved nor stopped.
            RaycastHit2D hit = Physics2D.Raycast(lhsEnginePos.position, -lhsBodyObj.transform.up, Mathf.Infinity, lM);

            if (hit.collider != null)
            {
                float hitDist = Vector2.Distance(lhsEnginePos.position, hit.point);

                lhsEngineScatterObj.transform.position = hit.point;
                // Scale shrinks with height. At 10 units it is (40 - 10) / 30 = 1, at 25 it is
                // 0.5, at 40 it is 0, and beyond 40 it turns negative.
                float scatterScale = (40 - hitDist) / 30f;

                for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                {
                    lhsEngineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(scatterScale, scatterScale, scatterScale);
                }


                // Starts the scatter below 40 units and stops it above. At exactly 40 neither
                // branch runs, so the current state is kept.
                if (hitDist < 40 && lhsEngineScatterPS[0].isEmitting == false)
                {
                    for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                    {
                        lhsEngineScatterPS[i].Play();
                    }
                }
                if (hitDist > 40 && lhsEngineScatterPS[0].isEmitting == true)
                {
                    for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                    {
                        lhsEngineScatterPS[i].Stop();
                    }
                }
            }

        }
        else
        {
            // When the engine is off, the scatter is stopped whether or not the ray would hit.
            if (lhsEngineScatterPS[0].isEmitting == true)
            {
                for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                {
                    lhsEngineScatterPS[i].Stop();
                }
            }
        }


        // left engine

        if (lhsEngine && lhsEnginePS.isEmitting == false)
        {
            // The flame and sound switch only on a change of state, so Play is not re-triggered
            // every physics step.
            lhsEnginePS.Play();
            lhsEngineSFXObj.SetActive(true);
        }
        else if (!lhsEngine && lhsEnginePS.isEmitting == true)
        {
            lhsEnginePS.Stop();
            lhsEngineSFXObj.SetActive(false);
        }



        // right engine

        if (rhsEngine)
        {
            rhsEngineRB.AddForceAtPosition(rhsBodyObj.transform.up * enginePower, rhsEnginePos.position);
        }

        if (rhsEngine)
        {
            // Mirrors the left engine using the right engine's position, body and scatter objects.
            RaycastHit2D hit = Physics2D.Raycast(rhsEnginePos.position, -rhsBodyObj.transform.up, Mathf.Infinity, lM);

            if (hit.collider != null)
            {
                float hitDist = Vector2.Distance(rhsEnginePos.position, hit.point);

                rhsEngineScatterObj.transform.position = hit.point;
                float scatterScale = (40 - hitDist) / 30f;

                for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                {
                    rhsEngineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(scatterScale, scatterScale, scatterScale);
                }

                if (hitDist < 40 && rhsEngineScatterPS[0].isEmitting == false)
                {
                    for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                    {
                        rhsEngineScatterPS[i].Play();
                    }
                }
                if (hitDist > 40 && rhsEngineScatterPS[0].isEmitting == true)
                {
                    for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                    {
                        rhsEngineScatterPS[i].Stop();
                    }
                }
            }

        }
        else
        {
            if (rhsEngineScatterPS[0].isEmitting == true)
            {
                for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                {
                    rhsEngineScatterPS[i].Stop();
                }
            }
        }


        if (rhsEngine && rhsEnginePS.isEmitting == false)
        {
            rhsEnginePS.Play();
            rhsEngineSFXObj.SetActive(true);
        }
        else if (!rhsEngine && rhsEnginePS.isEmitting == true)
        {
            rhsEnginePS.Stop();
            rhsEngineSFXObj.SetActive(false);
        }




        if (active && !demo)
        {
            // Speed is read from the right engine's body, not from this object's own Rigidbody2D.
            gameManagerScr.playerSpeed = rhsEngineRB.velocity.magnitude;
            gameManagerScr.playerRot = transform.rotation.eulerAngles.z;

        }
    }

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
    /// Flips doorState and reverses both door hinge motors. To open, door 0 runs at negative speed
    /// and door 1 at positive speed with torque 100. Closing reverses both signs and uses torque
    /// 3000. The door array needs at least two entries.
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
                // JointMotor2D is a struct, so the copy is changed and then assigned back to the
                // joint; without the assignment the hinge would not change.
                JointMotor2D motor = door[0].GetComponent<HingeJoint2D>().motor;
                door[0].GetComponent<HingeJoint2D>().useLimits = false;
                door[0].GetComponent<HingeJoint2D>().motor = motor;
                door[0].GetComponent<HingeJoint2D>().useLimits = true;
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

        // Starts the 4-second cooldown that Update checks before re-arming doorReady.
        doorTimer = Time.time + doorTime;
        doorReady = false;

    }//operatedoors


    /// <summary>
    /// Flips footState and drives both feet's slider joints: positive footSpeed lowers them and
    /// negative raises them. Unlike OperateDoor, it always restarts the matching sound and never
    /// changes maxMotorTorque, so each joint's own torque setting is kept. The foot array needs at
    /// least two entries.
    /// </summary>
    public void OperateFoot()
    {

        // set to oposite

        string newState;

        // if open then set new to close - vice versa
        if (footState == "open")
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
            Debug.Log("feet down");
            footState = "open";

            if (foot[0].GetComponent<SliderJoint2D>() || foot[1].GetComponent<SliderJoint2D>())
            {
                footOpenSFXObj.SetActive(false);
                footOpenSFXObj.SetActive(true);
            }


            //foot 1
            if (foot[0].GetComponent<SliderJoint2D>())
            {
                // The motor is read from the joint first, so the written-back copy keeps its
                // torque and changes only its speed.
                JointMotor2D motor = foot[0].GetComponent<SliderJoint2D>().motor;
                foot[0].GetComponent<SliderJoint2D>().useLimits = false;
                foot[0].GetComponent<SliderJoint2D>().motor = motor;
                foot[0].GetComponent<SliderJoint2D>().useLimits = true;
                motor.motorSpeed = footSpeed;
                foot[0].GetComponent<SliderJoint2D>().motor = motor;
            }

            //foot 2
            if (foot[1].GetComponent<SliderJoint2D>())
            {
                JointMotor2D motor = foot[1].GetComponent<SliderJoint2D>().motor;
                foot[1].GetComponent<SliderJoint2D>().useLimits = false;
                foot[1].GetComponent<SliderJoint2D>().motor = motor;
                foot[1].GetComponent<SliderJoint2D>().useLimits = true;
                motor.motorSpeed = footSpeed;
                foot[1].GetComponent<SliderJoint2D>().motor = motor;
            }

        }//if
        else
        {

            Debug.Log("feet up");
            footState = "close";

            if (foot[0].GetComponent<SliderJoint2D>() || foot[1].GetComponent<SliderJoint2D>())
            {
                footCloseSFXObj.SetActive(false);
                footCloseSFXObj.SetActive(true);
            }

            //foot 1
            if (foot[0].GetComponent<SliderJoint2D>())
            {
                JointMotor2D motor = foot[0].GetComponent<SliderJoint2D>().motor;
                foot[0].GetComponent<SliderJoint2D>().useLimits = false;
                foot[0].GetComponent<SliderJoint2D>().motor = motor;
                foot[0].GetComponent<SliderJoint2D>().useLimits = true;
                motor.motorSpeed = -footSpeed;
                foot[0].GetComponent<SliderJoint2D>().motor = motor;
            }

            //foot 2
            if (foot[1].GetComponent<SliderJoint2D>())
            {
                JointMotor2D motor = foot[1].GetComponent<SliderJoint2D>().motor;
                foot[1].GetComponent<SliderJoint2D>().useLimits = false;
                foot[1].GetComponent<SliderJoint2D>().motor = motor;
                foot[1].GetComponent<SliderJoint2D>().useLimits = true;
                motor.motorSpeed = -footSpeed;
                foot[1].GetComponent<SliderJoint2D>().motor = motor;
            }

        }//if-else

        // Starts the 4-second foot cooldown; holding the gear key toggles the feet at most once
        // per cooldown.
        footTimer = Time.time + footTime;
        footReady = false;

    }//operatefoot

    /// <summary>
    /// Only the "body" part wrecks the carrier. From then on, Update ignores all input and no
    /// longer writes fuel to the GameManager.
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
