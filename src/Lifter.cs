/*
 * Drives a two-engine player craft. Update reads keyboard or GameManager buttons into left and
 * right engine flags, burns fuel, runs a timed magnet toggle and the wreck countdown; FixedUpdate
 * pushes each engine's own rigidbody and drives its exhaust effects. Both engines can fire in the
 * same frame, and each burns the full fuelBurn rate. Input is read only while the private active
 * flag, set through Activate, is true and the craft is not wrecked. DamageReceiver disables an
 * engine and starts an alarm and a four-second timer, after which the body is swapped for the
 * explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class Lifter : MonoBehaviour
{
    private GameManager gameManagerScr;

    public Transform lhsEnginePos;
    public Transform rhsEnginePos;

    private bool active;

    private bool lhsEngine;
    private bool rhsEngine;

    /// <summary>
    /// These are public, so they can be preset. A preset flag silences its engine but does not
    /// start the wreck countdown; only DamageReceiver does that.
    /// </summary>
    public bool lhsEngineDamage;
    public bool rhsEngineDamage;

    public GameObject bodyObj;
    public GameObject explodeObj;

    public float enginePower;
    private float viewDist = 50;
    private float viewOffset;
    private float fuel = 1;
    public float fuelBurn;

    public LayerMask lM;

    public GameObject lhsEngineSFXObj;
    public GameObject lhsEnginePSObj;  private ParticleSystem lhsEnginePS;
    public GameObject lhsBodyObj; private Rigidbody2D lhsEngineRB;
    public GameObject lhsEngineScatterObj;
    private ParticleSystem[] lhsEngineScatterPS;
    public GameObject rhsEngineSFXObj;
    public GameObject rhsEnginePSObj; private ParticleSystem rhsEnginePS;
    public GameObject rhsBodyObj; private Rigidbody2D rhsEngineRB;
    public GameObject rhsEngineScatterObj;
    private ParticleSystem[] rhsEngineScatterPS;
    private bool wrecked;
    private float wreckedTimer;

    public GameObject magnetObj;
    /// <summary>
    /// Time.time at which the magnet is toggled back; magnetTime is the length of one pulse.
    /// </summary>
    private float magnetTimer;
    public float magnetTime;
    /// <summary>
    /// True while a new pulse may be triggered, false while a pulse is running.
    /// </summary>
    private bool magnetActive = true;

    private AudioSource emergencySFX;

    void Awake()
    {

        // Needs an object named GameManager in the scene when this component wakes; there is no
        // demo mode here.
        gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
        lhsEngineRB = lhsBodyObj.GetComponent<Rigidbody2D>();
        rhsEngineRB = rhsBodyObj.GetComponent<Rigidbody2D>();
        lhsEnginePS = lhsEnginePSObj.GetComponent<ParticleSystem>();
        rhsEnginePS = rhsEnginePSObj.GetComponent<ParticleSystem>();
        emergencySFX = GetComponent<AudioSource>();

        lhsEngineScatterPS = new ParticleSystem[lhsEngineScatterObj.transform.childCount];
        for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
        { lhsEngineScatterPS[i] = lhsEngineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>(); }
        rhsEngineScatterPS = new ParticleSystem[rhsEngineScatterObj.transform.childCount];
        for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
        { rhsEngineScatterPS[i] = rhsEngineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>(); }
    }

    // Update is called once per frame
    void Update()
    {
        lhsEngine = false;
        rhsEngine = false;

        if (active)
        {
            gameManagerScr.fuel = fuel;
            // A wreck blocks all input at once, including the four seconds before the explosion.
            if (fuel > 0 && !wrecked)
            {
                if (Input.GetKey("a") || gameManagerScr.lhsBtn)
                {
                    lhsEngine = true;
                }
                if (Input.GetKey("d") || gameManagerScr.rhsBtn)
                {
                    rhsEngine = true;
                }
                // One press sends SetMagnet and disarms the trigger, so a held key does not resend
                // it. The second SetMagnet comes from the timer below: with magnetTime 3, a press
                // at t 10 is answered on the first frame after t 13.
                if (Input.GetKey("r") || gameManagerScr.magnetBtn)
                {
                    if (magnetActive)
                    {
                        magnetObj.SendMessage("SetMagnet");
                        magnetActive = false;
                        magnetTimer = Time.time + magnetTime;
                    }
                }
            }
        }

        // Applied after input, so a damaged engine stays off whatever is pressed.
        if (lhsEngineDamage) { lhsEngine = false; }
        if (rhsEngineDamage) { rhsEngine = false; }

        // Checked outside the active block, so a running pulse still ends on time after
        // deactivation or a wreck. Once re-armed, a still-held key starts a new pulse the next
        // frame.
        if (!magnetActive && Time.time > magnetTimer)
        {
            magnetObj.SendMessage("SetMagnet");
            magnetActive = true;
        }

        if (lhsEngine)
        {
            // Each engine burns fuelBurn per second, so both together use twice that. With
            // fuelBurn 0.1, a full tank lasts 10 s on one engine or 5 s on both.
            fuel -= (fuelBurn * Time.deltaTime);
        }
        if (rhsEngine)
        {
            fuel -= (fuelBurn * Time.deltaTime);
        }
        if (fuel < 0)
        {
            fuel = 0;
        }
        // Once past the timer this holds every frame, reapplying the same state each time.
        if (wrecked && Time.time > wreckedTimer)
        {
            bodyObj.SetActive(false);
            explodeObj.SetActive(true);
            gameManagerScr.wrecked = true;
        }
    }

    void FixedUpdate()
    {
        if (lhsEngine)
        {
            // Force goes to each engine's own body, along that body's up axis at the engine point,
            // so an offset point also spins that body.
            lhsEngineRB.AddForceAtPosition(lhsBodyObj.transform.up * enginePower, lhsEnginePos.position);
        }
        if (lhsEngine)
        {
            RaycastHit2D hit = Physics2D.Raycast(lhsEnginePos.position, -lhsBodyObj.transform.up, Mathf.Infinity, lM);
            if (hit.collider != null)
            {
                float enginePointDist = Vector2.Distance(lhsEnginePos.position, hit.point);
                lhsEngineScatterObj.transform.position = hit.point;

                // Scatter scales with height: distance 10 gives 1, 25 gives 0.5 and 40 gives 0;
                // past 40 the value is negative and emission stops.
                float sca = (40 - enginePointDist) / 30;
                for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                    lhsEngineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(sca, sca, sca);

                // Element 0 represents the group, so each scatter object needs at least one child.
                // At exactly 40 the state is kept, and a ray miss leaves the scatter as it was.
                if (enginePointDist < 40)
                {
                    if (!lhsEngineScatterPS[0].isEmitting)
                    {
                        for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                        {
                            lhsEngineScatterPS[i].Play();
                        }
                    }
                }
                if (enginePointDist > 40)
                {
                    if (lhsEngineScatterPS[0].isEmitting)
                    {
                        for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                        {
                            lhsEngineScatterPS[i].Stop();
                        }
                    }
                }
            }
        }
        else
        {
            if (lhsEngineScatterPS[0].isEmitting)
            {
                for (int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
                {
                    lhsEngineScatterPS[i].Stop();
                }
            }
        }

        if (lhsEngine && !lhsEnginePS.isEmitting)
        {
            lhsEnginePS.Play();
            lhsEngineSFXObj.SetActive(true);
        }
        if (!lhsEngine && lhsEnginePS.isEmitting)
        {
            lhsEnginePS.Stop();
            lhsEngineSFXObj.SetActive(false);
        }

        // The right engine mirrors the left with its own body, ray, scatter, particle and sound
        // objects.
        if (rhsEngine)
        {
            rhsEngineRB.AddForceAtPosition(rhsBodyObj.transform.up * enginePower, rhsEnginePos.position);
        }
        if (rhsEngine)
        {
            RaycastHit2D hit = Physics2D.Raycast(rhsEnginePos.position, -rhsBodyObj.transform.up, Mathf.Infinity, lM);
            if (hit.collider != null)
            {
                float enginePointDist = Vector2.Distance(rhsEnginePos.position, hit.point);
                rhsEngineScatterObj.transform.position = hit.point;

                float sca = (40 - enginePointDist) / 30;
                for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                    rhsEngineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(sca, sca, sca);

                if (enginePointDist < 40)
                {
                    if (!rhsEngineScatterPS[0].isEmitting)
                    {
                        for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                        {
                            rhsEngineScatterPS[i].Play();
                        }
                    }
                }
                if (enginePointDist > 40)
                {
                    if (rhsEngineScatterPS[0].isEmitting)
                    {
                        for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                        {
                            rhsEngineScatterPS[i].Stop();
                        }
                    }
                }
            }
        }
        else
        {
            if (rhsEngineScatterPS[0].isEmitting)
            {
                for (int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
                {
                    rhsEngineScatterPS[i].Stop();
                }
            }
        }

        if (rhsEngine && !rhsEnginePS.isEmitting)
        {
            rhsEnginePS.Play();
            rhsEngineSFXObj.SetActive(true);
        }
        if (!rhsEngine && rhsEnginePS.isEmitting)
        {
            rhsEnginePS.Stop();
            rhsEngineSFXObj.SetActive(false);
        }

        if (active)
        {
            // Speed is taken from the right engine's body only, while rotation comes from this
            // object's transform.
            gameManagerScr.playerSpeed = rhsEngineRB.velocity.magnitude;
            gameManagerScr.playerRot = transform.rotation.eulerAngles.z;
        }
    }

    void Activate(bool v)
    {
        active = v;
        GameObject.Find("GameManager").GetComponent<GameManager>().playerZoom = viewDist;
        GameObject.Find("GameManager").GetComponent<GameManager>().viewOffset = viewOffset;
    }

    /// <summary>
    /// Only "LhsEngine" and "RhsEngine" set a flag. Any other string changes nothing unless an
    /// engine was already damaged, in which case it restarts the countdown.
    /// </summary>
    public void DamageReceiver(string v)
    {
        if (v == "LhsEngine")
        {
            lhsEngineDamage = true;
        }
        if (v == "RhsEngine")
        {
            rhsEngineDamage = true;
        }
        if (lhsEngineDamage || rhsEngineDamage)
        {
            if (!wrecked)
            {
                // The alarm starts on the first damage only, but every call resets the timer, so a
                // second hit delays the explosion to four seconds after that hit.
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
