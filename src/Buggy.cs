/*
 * Drives a 2D buggy by setting the hinge-joint motors on its wheels. Update turns the A/D keys or
 * GameManager's on-screen buttons into a direction string, burns fuel, and passes fuel and wreck
 * state to GameManager. FixedUpdate turns that direction into motor speeds, sets the engine volume
 * from wheel spin, and reports speed and rotation, which the camera reads. Input counts only after
 * Activate(true), and DamageReceiver with "tank" wrecks the buggy. In demo mode Start skips the
 * GameManager lookup, and input and reporting are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class Buggy : MonoBehaviour
{

    private GameManager gameManagerScr;

    private Rigidbody2D rB;
    /// <summary>
    /// Reset to "stop" every frame; it becomes "left" or "right" only while the buggy is active,
    /// controls are on, fuel remains and it is not wrecked.
    /// </summary>
    private string direction = "stop";
    private bool active;

    public bool demo;
    public GameObject[] wheelObj;
    private HingeJoint2D[] wheelJoint;
    public GameObject engineSFXObj;
    private AudioSource engineSFX;

    /// <summary>
    /// Fraction of a full tank, from 1 down to 0, clamped at 0.
    /// </summary>
    private float fuel = 1.0f;
    public float fuelBurn;
    public float speed;
    private float viewDist = 50.0f;
    private float viewOffset;
    
    private AudioSource emergencySFX;

    // Use this for initialization
    void Start()
    {
        if (!demo)
        {gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();}

        rB = GetComponent<Rigidbody2D>();
        emergencySFX = GetComponent<AudioSource>();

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
        direction = "stop";

        bool controlsActive = false;
        if (!demo)
        {controlsActive = gameManagerScr.controlsActive;}
        if (active && controlsActive)
        {
            // Copied before this frame's burn, so GameManager sees the previous frame's value.
            gameManagerScr.fuel = fuel;

            if (fuel > 0 && !wrecked)
            {
                // A wins over D when both are held.
                if (Input.GetKey("a") || gameManagerScr.lhsBtn)
                {
                    direction = "left";
                }else if (Input.GetKey("d") || gameManagerScr.rhsBtn)
                {
                    direction = "right";
                }
            }
        }

        if (direction != "stop")
        {
            // Example: fuelBurn 1 drains 0.1 per second of driving, so a full tank lasts ten
            // seconds.
            fuel -= fuelBurn * 0.1f * Time.deltaTime;
        }
        if (fuel < 0.0f)
        {
            fuel = 0.0f;
        }

        // The wreck reaches GameManager four seconds after the hit, through wreckedTimer.
        if (wrecked && Time.time > wreckedTimer && !demo)
        {
            gameManagerScr.wrecked = true;
        }
    }

    void FixedUpdate()
    {
        if (direction == "left")
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                // JointMotor2D is a struct, so it is copied, changed and assigned back to take
                // effect.
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = -speed;
                wheelJoint[i].motor =  motor;
            }
        }else if (direction == "right")
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = speed;
                wheelJoint[i].motor = motor;
            }
        }else
        {
            for (int i = 0; i < wheelObj.Length; i++)
            {
                JointMotor2D motor = wheelJoint[i].motor;
                motor.motorSpeed = 0;
                wheelJoint[i].motor = motor;
            }
        }

        float volume = 0;
        for (int i = 0; i < wheelObj.Length; i++)
        {
            volume += wheelObj[i].GetComponent<Rigidbody2D>().angularVelocity;
        }
        volume = Mathf.Abs(volume);
        // Scales the summed spin to the full-speed total; for example, two wheels at speed 500
        // each spinning at 300 give 600/1000 = 0.6.
        volume = volume / (wheelObj.Length * speed);
        if (volume > 1.0f) { volume = 1.0f; }
        engineSFX.volume = volume;

        if (active && !demo)
        {
            gameManagerScr.playerSpeed = rB.velocity.magnitude;
            gameManagerScr.playerRot = transform.rotation.eulerAngles.z;
        }
    }

    void Activate(bool v)
    {
        active = v;
        // Passes this vehicle's zoom of 50 and its view offset to GameManager, where the camera
        // reads them.
        GameObject.Find("GameManager").GetComponent<GameManager>().playerZoom = viewDist;
        GameObject.Find("GameManager").GetComponent<GameManager>().viewOffset = viewOffset;
    }

    bool wrecked;
    float wreckedTimer;

    public void DamageReceiver(string v)
    {
        // Only the first tank hit counts; later hits leave the timer unchanged.
        if (v == "tank" && !wrecked)
        {
            if (!wrecked)
            {
                StartCoroutine(Emergency());
            }
            wrecked = true;
            wreckedTimer = Time.time + 4.0f;
        }
    }

    /// <summary>
    /// Plays the emergency sound half a second after the hit.
    /// </summary>
    IEnumerator Emergency()
    {
        yield return new WaitForSeconds(0.5f);
        emergencySFX.Play();
    }
}
