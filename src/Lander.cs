/*
 * Drives a player lander. Update reads keyboard or GameManager button state into three firing
 * flags, charges fuel for them and runs the wreck countdown, and FixedUpdate turns the same flags
 * into rigidbody force and torque plus particle and sound effects. The flags are cleared and
 * rebuilt each Update, so FixedUpdate acts on whatever the latest Update chose. Control needs both
 * the private active flag, set through Activate, and the GameManager's controlsActive.
 * DamageReceiver disables parts and, on the first damage, starts an alarm and a four-second timer
 * that ends with the body swapped for the explosion object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class Lander : MonoBehaviour
{
    /// <summary>
    /// Null in demo mode; every use below is either guarded by demo or sits behind controlsActive,
    /// which stays false in demo.
    /// </summary>
    private GameManager gameManagerScr;

    public bool demo;

    public Transform mainEnginePos;
    private Rigidbody2D rB;

    /// <summary>
    /// Set only by Activate; while it is false no input is read, so no engine fires and no fuel is
    /// burned.
    /// </summary>
    private bool active;

    private bool lhsThruster;
    private bool mainEngine;
    private bool rhsThruster;

    private bool mainEngineDamage;
    private bool thrusterDamage;

    public LayerMask lM;

    public GameObject engineSFXObj;
    public GameObject enginePSObj;
    private ParticleSystem enginePS;
    public GameObject engineScatterObj;
    private ParticleSystem[] engineScatterPS;

    public GameObject thrusterSFXObj;
    public GameObject[] lhsThrusterPSObj;
    private ParticleSystem[] lhsThrusterPS;
    public GameObject[] rhsThrusterPSObj;
    private ParticleSystem[] rhsThrusterPS;

    public GameObject bodyObj;
    public GameObject explodeObj;

    public float enginePower;
    private float viewDist = 50;
    private float viewOffset;
    /// <summary>
    /// Fraction of a full tank, starting at 1 and clamped at 0 in Update; no input is accepted once
    /// it reaches 0.
    /// </summary>
    private float fuel = 1;
    public float fuelBurn;
    private bool wrecked;
    private float wreckedTimer;

    private AudioSource emergencySFX;

    // Start is called before the first frame update
    void Start()
    {
        // In demo mode gameManagerScr stays null, so Update skips control and the GameManager
        // calls must not run.
        if (!demo)
        {
            gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        
        rB = GetComponent<Rigidbody2D>();

        emergencySFX = GetComponent<AudioSource>();

        enginePS = enginePSObj.GetComponent<ParticleSystem>();
        lhsThrusterPS = new ParticleSystem[lhsThrusterPSObj.Length];
        for (int i = 0; i < lhsThrusterPSObj.Length; i++)
        {
            lhsThrusterPS[i] = lhsThrusterPSObj[i].GetComponent<ParticleSystem>();
        }
        rhsThrusterPS = new ParticleSystem[rhsThrusterPSObj.Length];
        for (int i = 0; i<rhsThrusterPSObj.Length; i++)
        {
            rhsThrusterPS[i] = rhsThrusterPSObj[i].GetComponent<ParticleSystem>();
        }
        engineScatterPS = new ParticleSystem[engineScatterObj.transform.childCount];
        for (int i = 0; i < engineScatterObj.transform.childCount; i++)
        {
            engineScatterPS[i] = engineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>();
        }
    }


    // Update is called once per frame
    void Update()
    {
        // The flags are rebuilt every frame, so an engine fires only while its input is held in
        // the current frame.
        lhsThruster = false;
        mainEngine = false;
        rhsThruster = false;
        bool controlsActive = false;

        if (!demo)
        {
            controlsActive = gameManagerScr.controlsActive;
            
        }

        if (active && controlsActive)
        {
            // Pushed before this frame's burn, so the GameManager sees the fuel level as it stood
            // at the end of the previous frame.
            gameManagerScr.fuel = fuel;
            if (fuel > 0)
            {
                // Only one of the three is chosen per frame. The main engine wins when 's' is held
                // or both buttons are down (&& binds tighter than ||); otherwise left beats right.
                if (Input.GetKey("s") || gameManagerScr.lhsBtn && gameManagerScr.rhsBtn)
                {
                    mainEngine = true;
                }
                else if (Input.GetKey("a") || gameManagerScr.lhsBtn)
                {
                    lhsThruster = true;
                }
                else if (Input.GetKey("d") || gameManagerScr.rhsBtn)
                {
                    rhsThruster = true;
                }
                // Damage is applied after input so it overrides it, and a wreck stops every engine
                // even if only one part was hit.
                if (mainEngineDamage || wrecked)
                {
                    mainEngine = false;
                }
                if (thrusterDamage || wrecked)
                {
                    lhsThruster = false;
                    rhsThruster = false;
                }
            }


        }
        
        if (lhsThruster)
        {
            // Side thrusters burn a tenth of the main engine rate. With fuelBurn 0.05 the main
            // engine uses 0.05 per second and empties a full tank in 20 s, while a thruster uses
            // 0.005 per second and takes 200 s.
            fuel -= fuelBurn * 0.1f * Time.deltaTime;
        }
        if (rhsThruster)
        {
            fuel -= fuelBurn * 0.1f * Time.deltaTime;
        }
        if (mainEngine)
        {
            fuel -= fuelBurn * 1 * Time.deltaTime;
        }
        if (fuel < 0)
        {
            fuel = 0;
        }

        // Once past the timer this holds every frame, so the swap and the GameManager flag are
        // reapplied each frame with no further change.
        if (wrecked && Time.time > wreckedTimer)
        {
            bodyObj.SetActive(false);
            explodeObj.SetActive(true);
            if (!demo) { gameManagerScr.wrecked = true; }
        }
    }

    void FixedUpdate()
    {
        // Side thrusters only rotate the lander and add no linear force. Positive 2D torque turns
        // counter-clockwise, so the left thruster turns it clockwise and the right one
        // counter-clockwise.
        if (lhsThruster)
        {
            rB.AddTorque(-enginePower);
        }
   
        if (mainEngine)
        {
            // Thrust points along the lander's up axis and is applied at the engine point rather
            // than the centre of mass, so an offset engine also adds spin.
            rB.AddForceAtPosition(transform.up * enginePower, mainEnginePos.position);            
        }

        if (rhsThruster)
        {
            rB.AddTorque(+enginePower);
        }

        if (mainEngine)
        {
            RaycastHit2D hit = Physics2D.Raycast(mainEnginePos.position,-mainEnginePos.transform.up, Mathf.Infinity, lM);
            if (hit.collider != null)
            {
                float enginePointDist = Vector2.Distance(mainEnginePos.position,hit.point);
                engineScatterObj.transform.position = hit.point;

                // Scatter shrinks linearly with height: distance 5 gives 0.75, 15 gives 0.25 and
                // 20 gives 0. Beyond 20 the value goes negative, and emission is stopped below.
                float sca = (20-enginePointDist)/20;
                for (int i = 0; i < engineScatterObj.transform.childCount; i++)
                    engineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(sca, sca, sca);

                // Element 0 stands for the whole group, so engineScatterObj needs at least one
                // child and the same child count as in Start. At exactly 20 neither branch runs,
                // and a ray that hits nothing leaves the scatter as it was.
                if (enginePointDist < 20)
                {
                    if (!engineScatterPS[0].isEmitting)
                    {
                        for (int i = 0; i < engineScatterObj.transform.childCount; i++)
                        {
                            engineScatterPS[i].Play();
                        }
                    }
                }
                if (enginePointDist>20)
                {
                    if (engineScatterPS[0].isEmitting)
                    {
                        for (int i = 0; i < engineScatterObj.transform.childCount; i++)
                        {
                            engineScatterPS[i].Stop();
                        }
                    }
                }
            }            
        }
        else
        {
            if (engineScatterPS[0].isEmitting)
            {
                for (int i = 0; i < engineScatterObj.transform.childCount; i++)
                {
                    engineScatterPS[i].Stop();
                }
            }
        }

        // Play and Stop run only on a change of state, so the systems are not restarted every
        // physics step.
        if (mainEngine && !enginePS.isEmitting)
        {
            enginePS.Play();
            engineSFXObj.SetActive(true);
        }
        if (!mainEngine && enginePS.isEmitting)
        {
            enginePS.Stop();
            engineSFXObj.SetActive(false);
        }

        if (lhsThruster && !lhsThrusterPS[0].isEmitting)
        {
            for (int i = 0; i < lhsThrusterPSObj.Length; i++)
            {
                lhsThrusterPS[i].Play();
            }
            // Both thrusters share thrusterSFXObj, so stopping one side keeps it on while the other
            // side fires.
            thrusterSFXObj.SetActive(true);
        }
        if (!lhsThruster && lhsThrusterPS[0].isEmitting)
        {
            for (int i = 0; i < lhsThrusterPSObj.Length; i++)
            {
                lhsThrusterPS[i].Stop();
            }
            thrusterSFXObj.SetActive(rhsThruster);
        }

        if (rhsThruster && !rhsThrusterPS[0].isEmitting)
        {
            for (int i = 0; i<rhsThrusterPSObj.Length; i++)
            {
                rhsThrusterPS[i].Play();
            }
            thrusterSFXObj.SetActive(true);
        }
        if (!rhsThruster && rhsThrusterPS[0].isEmitting)
        {
            for (int i = 0; i<rhsThrusterPSObj.Length; i++)
            {
                rhsThrusterPS[i].Stop();
            }
            thrusterSFXObj.SetActive(lhsThruster);
        }

        if (active && !demo)
        {
            gameManagerScr.playerSpeed = rB.velocity.magnitude;
            // Unity reports this Euler z angle in the range 0 to 360 degrees.
            gameManagerScr.playerRot = transform.rotation.eulerAngles.z;
        }

    }

    /// <summary>
    /// Looks the GameManager up by name on each call, so it works in demo mode too. It needs an
    /// object named GameManager in the scene.
    /// </summary>
    void Activate(bool v)
    {
        active = v;
        GameObject.Find("GameManager").GetComponent<GameManager>().playerZoom = viewDist;
        GameObject.Find("GameManager").GetComponent<GameManager>().viewOffset = viewOffset;
    }

    /// <summary>
    /// Only "mainEngine" and "thruster" disable parts. Any other string still marks the GameManager
    /// as damaged, but it restarts the countdown only if a part was already damaged.
    /// </summary>
    public void DamageReceiver(string v)
    {
        if (!demo) { gameManagerScr.damaged = true; }
        if (v == "mainEngine")
        {
            mainEngineDamage = true;
        }
        if (v == "thruster")
        {
            thrusterDamage = true;
        }

        if(mainEngineDamage || thrusterDamage)
        {
            // The alarm starts only on the first damage, but the timer is reset on every call. A
            // hit at t 10 explodes at 14, and a second hit at 12 moves that to 16.
            if (!wrecked)
            {
                StartCoroutine(Emergency());
            }
            wrecked = true;
            wreckedTimer = Time.time + 4;
        }
    }

    IEnumerator Emergency()
    {
        yield return new WaitForSeconds(0.5f);
        emergencySFX.Play();
    }
}
