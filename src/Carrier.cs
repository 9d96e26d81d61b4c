/*
 * Flies a two-engine carrier craft under 2D physics and, unless demo is set, reports its state to
 * a GameManager. Update rebuilds the engine flags each frame from keys or GameManager buttons and
 * burns fuel; FixedUpdate reads those flags to push the engine bodies, drive exhaust,
 * ground-scatter and sound objects, and report speed and rotation. Doors and feet toggle through
 * slider-joint motors with cooldowns, OperateClamps hides or releases the lander, and
 * DamageReceiver sets flags that cut the main engine or all controls.
 */
using UnityEngine;

public class Carrier : MonoBehaviour
{
	private GameManager	gameManagerScr;
	public bool			demo;
	public bool			useClamping;
	public float		landGearHeight;
	public Transform	lhsEnginePos, 	rhsEnginePos;
	public float		enginePower,	engineBias;
	private Rigidbody2D	rB;
	private bool active;
	private bool lhsEngine, rhsEngine, mainEngine, mainEngineOverride, mainEngineDamage;
	public bool wrecked;
	public LayerMask	lM;
	public GameObject	lhsEngineSFXObj,	lhsEnginePSObj;
	private ParticleSystem lhsEnginePS;
	public GameObject	lhsBodyObj;
	private Rigidbody2D	lhsEngineRB;
	public GameObject	lhsEngineScatterObj;
	private ParticleSystem[] lhsEngineScatterPS;
	public GameObject	rhsEngineSFXObj,	rhsEnginePSObj;
	private ParticleSystem rhsEnginePS;
	public GameObject	rhsBodyObj;									
	private Rigidbody2D	rhsEngineRB;
	public GameObject	rhsEngineScatterObj;
	private ParticleSystem[] rhsEngineScatterPS;
	public GameObject	mainEngineSFXObj;
	public GameObject[]	mainEngineObj;
	private ParticleSystem[] mainEnginePS;
	private Rigidbody2D mainEngineRB;
	public GameObject[]	door;
	public GameObject	doorOpenSFXObj,	doorCloseSFXObj;
	/// <summary>
	/// Any value other than "open" counts as closed, so the initial "closed" makes the first
	/// OperateDoor call open the doors; footState works the same way for the feet.
	/// </summary>
	private string		doorState = "closed";
	private bool		doorReady = true;
	private float		doorSpeed = 4f;
	private float		doorTime = 4f;
	private float		doorTimer;
	public GameObject[]	foot;
	public GameObject	footOpenSFXObj,	footCloseSFXObj;
	private string		footState = "close";
	private bool		footReady = true;
	private float		footSpeed = 0.5f;
	private float		footTime = 4f;
	private float		footTimer;
	public float		fuelBurn;
	public GameObject	landerPositionObj;
	public GameObject	landerObj;
	private float		viewDist = 120f;
	private float		viewOffset = -30f;

	/// <summary>
	/// Fuel runs from 1 down to 0; Update clamps it at zero and copies it to the GameManager.
	/// </summary>
	private float		fuel = 1f;
	
	void Awake ()
	{
		if(demo == false)
			gameManagerScr = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		// The clamp branch of OperateClamps touches only landerObj, so hiding the lander can run
		// before the lookups below.
		if(landerObj && useClamping)
		{
			OperateClamps("clamp");
		}
		
		lhsEngineRB = lhsBodyObj.GetComponent<Rigidbody2D>();
		rhsEngineRB = rhsBodyObj.GetComponent<Rigidbody2D>();
		
		lhsEnginePS = lhsEnginePSObj.GetComponent<ParticleSystem>();
		rhsEnginePS = rhsEnginePSObj.GetComponent<ParticleSystem>();
		// FixedUpdate reads element 0 as the emitting state of the whole set, so mainEngineObj
		// must not be empty.
		mainEnginePS = new ParticleSystem[mainEngineObj.Length];
		
		for(int i = 0; i < mainEngineObj.Length; i++)
			mainEnginePS[i] = mainEngineObj[i].GetComponent<ParticleSystem>();

		mainEngineRB = lhsBodyObj.GetComponent<Rigidbody2D>();
		
		// Indices follow child order; FixedUpdate scales children and plays these systems in the
		// same loop order.
		lhsEngineScatterPS = new ParticleSystem[lhsEngineScatterObj.transform.childCount];
		
		for(int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
			lhsEngineScatterPS[i] = lhsEngineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>();
		
		rhsEngineScatterPS = new ParticleSystem[rhsEngineScatterObj.transform.childCount];
		
		for(int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
			rhsEngineScatterPS[i] = rhsEngineScatterObj.transform.GetChild(i).GetComponent<ParticleSystem>();

		rB = GetComponent<Rigidbody2D>();
	}
	
	void Update ()
	{
		// Cleared every frame so an engine fires only while its key or button is held in that
		// frame.
		lhsEngine = false;
		rhsEngine = false;
		mainEngine = false;
		
		// The override fires the main engine even when inactive, out of fuel or damaged, and it
		// still burns fuel below.
		if(mainEngineOverride == true)
			mainEngine = true;
		
		bool controlsActive = false;

		if(demo == false)
			controlsActive = gameManagerScr.controlsActive;

		// gameManagerScr is only looked up when demo is false; this guard depends on controlsActive
		// staying false in demo mode.
		if(active == true && controlsActive == true && wrecked == false)
		{
			gameManagerScr.fuel = fuel;

			// Once fuel reaches zero no input is read, so engines, gear and doors stop responding.
			if(fuel > 0f)
			{
				if(Input.GetKey ("a") || gameManagerScr.lhsBtn)
					lhsEngine = true;
				
				if(Input.GetKey ("d") || gameManagerScr.rhsBtn)
					rhsEngine = true;
				
				if(Input.GetKey ("s") || gameManagerScr.mainBtn)
					if(mainEngineDamage == false)
						mainEngine = true;

				// GetKey is true while held, so holding g retoggles the feet each time the
				// cooldown ends: down at t, up just after t+4, down again just after t+8.
				if(Input.GetKey ("g") || gameManagerScr.gearBtn)
					if(footReady == true)
						OperateFoot (true);
				
				if(Input.GetKey ("h") || gameManagerScr.doorBtn)
					if(doorReady == true)
						OperateDoor (true);
			}
		}
		
		// GetKeyDown acts once per press; clamping ignores fuel and controlsActive.
		if(Input.GetKeyDown("n") && active == true && landerObj)
			OperateClamps("clamp");
	
		if(Input.GetKeyDown("m") && active == true && landerObj)
			OperateClamps("unclamp");	
	
		if(footReady == false && Time.time > footTimer)
			footReady = true;
				
		if(doorReady == false && Time.time > doorTimer)
			doorReady = true;

        // Each side engine burns fuelBurn per second and the main engine three times that; with
        // fuelBurn 0.05 and all three firing for one second, fuel drops by 0.05 + 0.05 + 0.15 =
        // 0.25.
        if (lhsEngine == true)
            fuel -= fuelBurn * Time.deltaTime;

		if (rhsEngine == true)
			fuel -= fuelBurn * Time.deltaTime;

		if (mainEngine == true)
			fuel -= fuelBurn * 3f * Time.deltaTime;

		// Holds fuel at zero after an overshooting frame, so the fuel > 0 check stays false from
		// then on.
		if (fuel < 0f)
			fuel = 0f;

    }
	
    void FixedUpdate ()
    {
		// Thrust along the engine body's up axis at the nozzle position, so an off-centre push
		// also turns the craft.
		if(lhsEngine == true)
			lhsEngineRB.AddForceAtPosition(lhsBodyObj.transform.up * enginePower,
											lhsEnginePos.position);
		
		if(lhsEngine == true)
		{
			// Casts down from the nozzle against the lM layers with no range limit; if nothing is
			// hit the scatter is left as it was.
			RaycastHit2D hit = Physics2D.Raycast(lhsEnginePos.position, -lhsBodyObj.transform.up, Mathf.Infinity, lM);
			
			if(hit.collider != null)
			{
				float hitDist = Vector2.Distance(lhsEnginePos.position, hit.point);
				
				lhsEngineScatterObj.transform.position = hit.point;
				
				// Scatter shrinks with height: at 10 units (40-10)/30 = 1, at 25 it is 0.5, at 40
				// it is 0, and beyond 40 it turns negative while the systems are stopped.
				float scatterScale = (40f - hitDist) / 30f;
				
				for(int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
					lhsEngineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(scatterScale, scatterScale, scatterScale);
				
				// Play and Stop run only on a change of state, judged by child 0; at exactly 40
				// neither branch runs and the current state is kept.
				if(hitDist < 40f && lhsEngineScatterPS[0].isEmitting == false)
				{
					for(int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
						lhsEngineScatterPS[i].Play();
				}

				if(hitDist > 40f && lhsEngineScatterPS[0].isEmitting == true)
				{
					for(int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
						lhsEngineScatterPS[i].Stop();
				}
			}
		}
		else
		{
			if(lhsEngineScatterPS[0].isEmitting == true)
			{
				for(int i = 0; i < lhsEngineScatterObj.transform.childCount; i++)
					lhsEngineScatterPS[i].Stop();
			}
		}
		
		// Switched only on transitions, so the exhaust is not restarted every physics step.
		if(lhsEngine == true && lhsEnginePS.isEmitting == false)
        {
            lhsEnginePS.Play();
			lhsEngineSFXObj.SetActive(true);
        }			
		else if(lhsEngine == false && lhsEnginePS.isEmitting == true)
		{
			lhsEnginePS.Stop();
				lhsEngineSFXObj.SetActive(false);
		}
		
		// Same as the left engine but scaled by engineBias; with enginePower 10 and engineBias 0.9
		// the right side pushes 9 against the left's 10.
		if(rhsEngine == true)
			rhsEngineRB.AddForceAtPosition(rhsBodyObj.transform.up * (enginePower * engineBias),
											rhsEnginePos.position);
		
		if(rhsEngine == true)
		{
			RaycastHit2D hit = Physics2D.Raycast(rhsEnginePos.position, -rhsBodyObj.transform.up, Mathf.Infinity, lM);
			
			if(hit.collider != null)
			{
				float hitDist = Vector2.Distance(rhsEnginePos.position, hit.point);
				
				rhsEngineScatterObj.transform.position = hit.point;

				float scatterScale = (40f - hitDist) / 30f;
				
				for(int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
					rhsEngineScatterObj.transform.GetChild(i).transform.localScale = new Vector3(scatterScale, scatterScale, scatterScale);
				
				if(hitDist < 40f && rhsEngineScatterPS[0].isEmitting == false)
				{
					for(int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
						rhsEngineScatterPS[i].Play();
				}

				if(hitDist > 40f && rhsEngineScatterPS[0].isEmitting == true)
				{
					for(int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
						rhsEngineScatterPS[i].Stop();
				}
			}
		}
		else
		{
			if(rhsEngineScatterPS[0].isEmitting == true)
			{
				for(int i = 0; i < rhsEngineScatterObj.transform.childCount; i++)
					rhsEngineScatterPS[i].Stop();
			}
		}

		if(rhsEngine == true && rhsEnginePS.isEmitting == false)
        {
            rhsEnginePS.Play();
			rhsEngineSFXObj.SetActive(true);
        }			
		else if(rhsEngine == false && rhsEnginePS.isEmitting == true)
		{
			rhsEnginePS.Stop();
				rhsEngineSFXObj.SetActive(false);
		}
		
		// Three times enginePower along the carrier's right axis, applied at the carrier's centre
		// of mass.
		if(mainEngine == true)
			mainEngineRB.AddForceAtPosition(transform.right * (3 * enginePower),
											rB.worldCenterOfMass);
		
		if(mainEngine == true && mainEnginePS[0].isEmitting == false)
        {
			// particles
			
			for(int i = 0; i < mainEngineObj.Length; i++)
				mainEnginePS[i].Play();

			// sfx

			mainEngineSFXObj.SetActive(true);
		}
		else if(mainEngine == false && mainEnginePS[0].isEmitting == true)
		{
			// particles
			
			for(int i = 0; i < mainEngineObj.Length; i++)
				mainEnginePS[i].Stop();

			// sfx

            mainEngineSFXObj.SetActive(false);
        }

		if(active == true && demo == false)
		{
			gameManagerScr.playerSpeed = rhsEngineRB.velocity.magnitude;
			// The z Euler angle in degrees, from 0 up to 360.
			gameManagerScr.playerRot = transform.rotation.eulerAngles.z;
		}
    }
	
	/// <summary>
	/// Pushes the camera zoom and offset whether v is true or false, and looks the GameManager up
	/// even in demo mode.
	/// </summary>
	void Activate (bool v)
	{
		active = v;
		GameObject.Find ("GameManager").GetComponent<GameManager>().playerZoom = viewDist;
		GameObject.Find ("GameManager").GetComponent<GameManager>().viewOffset = viewOffset;
	}

	void SetMainEngine (bool v)
	{
		// override set main engine to on so that other script can seperately
		// operate it whether Carrier is active or not
		
		mainEngineOverride = v;
	}
	
	/// <summary>
	/// Toggles the doors and starts a doorTime cooldown that Update waits out before accepting door
	/// input again; direct calls, as from CheckPointManager, skip that check.
	/// </summary>
	public void OperateDoor (bool sound)
	{
		Debug.Log ("Operate Doors");

		string s;
		
		if(doorState == "open") s = "close";
		else					s = "open";
		
		if(s == "open")
		{
			Debug.Log ("open doors");

			doorState = "open";
			
			if(door[0].GetComponent<SliderJoint2D>() || door[1].GetComponent<SliderJoint2D>())
			{
				// Switched off first, so with sound false it stays silent and with sound true it
				// is enabled again from off.
				doorOpenSFXObj.SetActive(false);
				
				if(sound == true)
					doorOpenSFXObj.SetActive(true);
			}
			
			// Only doors with a SliderJoint2D move. The motor struct is copied and written back
			// while limits are briefly off, then given a new speed; positive speed opens, negative
			// closes, and the joint limits end the travel.
			if(door[0].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = door[0].GetComponent<SliderJoint2D>().motor;
		
				door[0].GetComponent<SliderJoint2D>().useLimits = false;
				door[0].GetComponent<SliderJoint2D>().motor = motor;

				door[0].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = doorSpeed;
	
				door[0].GetComponent<SliderJoint2D>().motor = motor;
			}
			
			if(door[1].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = door[1].GetComponent<SliderJoint2D>().motor;
		
				door[1].GetComponent<SliderJoint2D>().useLimits = false;
				door[1].GetComponent<SliderJoint2D>().motor = motor;

				door[1].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = doorSpeed;
	
				door[1].GetComponent<SliderJoint2D>().motor = motor;
			}
		}
		else
		{
			Debug.Log ("close doors");
		
			doorState = "close";
			
			if(door[0].GetComponent<SliderJoint2D>() || door[1].GetComponent<SliderJoint2D>())
			{
				doorCloseSFXObj.SetActive(false);
				
				if(sound == true)
					doorCloseSFXObj.SetActive(true);
			}
			
			if(door[0].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = door[0].GetComponent<SliderJoint2D>().motor;
		
				door[0].GetComponent<SliderJoint2D>().useLimits = false;
				door[0].GetComponent<SliderJoint2D>().motor = motor;

				door[0].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = -doorSpeed;
	
				door[0].GetComponent<SliderJoint2D>().motor = motor;
			}
			
			if(door[1].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = door[1].GetComponent<SliderJoint2D>().motor;
		
				door[1].GetComponent<SliderJoint2D>().useLimits = false;
				door[1].GetComponent<SliderJoint2D>().motor = motor;

				door[1].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = -doorSpeed;
	
				door[1].GetComponent<SliderJoint2D>().motor = motor;
			}
		}

		// Counted from the call, so the next input toggle is possible just over 4 seconds later.
		doorTimer = Time.time + doorTime;
		
		doorReady = false;
	}

	/// <summary>
	/// Same toggle as OperateDoor for the feet, with motor speed 0.5 and its own footTime cooldown.
	/// </summary>
	public void OperateFoot (bool sound)
	{
		string s;
		
		if(footState == "open") s = "close";
		else					s = "open";
		
		if(s == "open")
		{
			Debug.Log ("feet down");
		
			footState = "open";
			
			if(foot[0].GetComponent<SliderJoint2D>() || foot[1].GetComponent<SliderJoint2D>())
			{
				footOpenSFXObj.SetActive(false);
				
				if(sound == true)
					footOpenSFXObj.SetActive(true);
			}
			
			if(foot[0].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = foot[0].GetComponent<SliderJoint2D>().motor;
		
				foot[0].GetComponent<SliderJoint2D>().useLimits = false;
				foot[0].GetComponent<SliderJoint2D>().motor = motor;

				foot[0].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = footSpeed;
	
				foot[0].GetComponent<SliderJoint2D>().motor = motor;
			}
			
			if(foot[1].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = foot[1].GetComponent<SliderJoint2D>().motor;
		
				foot[1].GetComponent<SliderJoint2D>().useLimits = false;
				foot[1].GetComponent<SliderJoint2D>().motor = motor;

				foot[1].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = footSpeed;
	
				foot[1].GetComponent<SliderJoint2D>().motor = motor;
			}
		}
		else
		{
			Debug.Log ("feet up");
		
			footState = "close";
			
			if(foot[0].GetComponent<SliderJoint2D>() || foot[1].GetComponent<SliderJoint2D>())
			{
				footCloseSFXObj.SetActive(false);
				
				if(sound == true)
					footCloseSFXObj.SetActive(true);
			}
			
			if(foot[0].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = foot[0].GetComponent<SliderJoint2D>().motor;
		
				foot[0].GetComponent<SliderJoint2D>().useLimits = false;
				foot[0].GetComponent<SliderJoint2D>().motor = motor;

				foot[0].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = -footSpeed;
	
				foot[0].GetComponent<SliderJoint2D>().motor = motor;
			}
			
			if(foot[1].GetComponent<SliderJoint2D>())
			{
				JointMotor2D motor = foot[1].GetComponent<SliderJoint2D>().motor;
		
				foot[1].GetComponent<SliderJoint2D>().useLimits = false;
				foot[1].GetComponent<SliderJoint2D>().motor = motor;

				foot[1].GetComponent<SliderJoint2D>().useLimits = true;
	
				motor.motorSpeed = -footSpeed;
	
				foot[1].GetComponent<SliderJoint2D>().motor = motor;
			}
		}

		footTimer = Time.time + footTime;
		
		footReady = false;
	}
	
	/// <summary>
	/// Only "unclamp" releases the lander; any other string hides it.
	/// </summary>
	public void OperateClamps(string v)
	{
		if(v == "unclamp")
		{
			// Placed at the mount point with the carrier's rotation and given its linear and
			// angular velocity, so the lander separates moving with the carrier instead of from
			// rest.
			landerObj.transform.rotation = transform.rotation;
			landerObj.transform.position = landerPositionObj.transform.position;
			
			landerObj.SetActive(true);
			landerObj.GetComponent<Rigidbody2D>().velocity = rB.velocity;
			landerObj.GetComponent<Rigidbody2D>().angularVelocity = rB.angularVelocity;
		}
		else
		{
			landerObj.SetActive(false);
		}
	}

	/// <summary>
	/// Every call marks the GameManager damaged. "mainEngine" blocks the main engine input for
	/// good, though SetMainEngine can still fire it; "body" wrecks the craft, which shuts off all
	/// controls in Update; other strings only set the damaged flag.
	/// </summary>
	public void DamageReceiver(string v)
	{
		if(demo == false)
			gameManagerScr.damaged = true;
		
		if(v == "mainEngine")
			mainEngineDamage = true;
		
		if(v == "body")
		{
			if(demo == false)
				gameManagerScr.wrecked = true;
			wrecked = true;
		}
	}
}
