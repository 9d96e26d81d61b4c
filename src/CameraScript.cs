/*
 * Follows GameManager's player object on each LateUpdate, zooming out with player speed, moving a
 * star layer for parallax and adding a random shake offset. Quake starts a decaying shake
 * coroutine that writes the shared shake vector, and SmoothTrigger restarts a short ease toward
 * the player. The button methods toggle fog, snow and two image effects. Without a GameManager
 * object only the frame timer runs.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class CameraScript : MonoBehaviour
{
    public GameObject stars;
    public float starsFactor;
    private Vector3 gotoPosition = new Vector3(0, 0, 0);
    private float dampTime = 10.0f;
    public float panSpeed = 1.0f;
    private Vector3 velocity = Vector3.zero;
    private Vector3 shake = Vector3.zero;
    private bool smooth = true;

    private GameObject gameManagerObj;
    private GameManager gameManagerScr;

    private float moveSpeed;
    private float moveSpeedMax = 1.0f;
    private float zoomSpeed;
    private float zoomSpeedMax = 1.0f;

    void Start()
    {
        gameManagerObj = GameObject.Find("GameManager");
        if (gameManagerObj)
        {
            gameManagerScr = gameManagerObj.GetComponent<GameManager>();
        }
        oldPosition = transform.position;
        dT = Time.time;
    }

    private float dT;
    private Vector3 oldPosition;
    private Vector3 lastPosition;
    private Vector2 touchPos;
    private Vector2 touchOrigPos;
    private bool touchActive;
    private float interval;

    public float quakeAmt;
    public float quakeStep;
    public float quakeTime;

    public float smoothTime;

    void LateUpdate()
    {
        if (gameManagerObj)
        {

            // dT is left as Time.time at the end of each frame, so this gives the seconds since
            // the previous frame.
            dT = Time.time - dT;

            // zoomSpeed grows by smoothTime each frame while it is below zoomSpeedMax, so the zoom
            // starts slowly.
            if (zoomSpeed < zoomSpeedMax) { zoomSpeed += smoothTime; }
            // Example: playerZoom 50 at speed 10 targets size 60, so faster movement shows more of
            // the scene.
            float orthoSize = 1.0f * gameManagerScr.playerSpeed + gameManagerScr.playerZoom;
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, orthoSize, dT * zoomSpeed);

			Vector3 updateVec = new Vector3(gameManagerScr.playerObj.transform.position.x, gameManagerScr.playerObj.transform.position.y + gameManagerScr.viewOffset, transform.position.z);


            // Stars follow at starsFactor times the camera position; 0.5 makes them move half as
            // far, at a fixed depth of 10.
            stars.transform.position = new Vector3(transform.position.x * starsFactor, transform.position.y * starsFactor, 10.0f); 
            
            if (!smooth)
            {
                transform.position = updateVec + shake;
            }
            else
            {
                if(smoothTime < 1.0f) { smoothTime += Time.deltaTime;}
                // Shake is removed before easing and added back after, so it never builds up in
                // the followed position; smoothTime rises by frame time to 1, where the camera
                // locks onto the target.
                transform.position = Vector3.Lerp(transform.position - shake, updateVec, smoothTime) + shake;
            }
            
        }
        dT = (Time.time);
    }

    public void Quake(float v)
    {
        // Each call starts its own shake coroutine.
        StartCoroutine(Quake());
    }

    IEnumerator Quake()
    {
        // The shake amplitude drops by a fixed amount each step. quakeAmt 2, quakeTime 1 and
        // quakeStep 0.1 give 10 steps of 0.2; quakeAmt itself is kept for the next quake.
        float amt = quakeAmt;
        float step = quakeAmt / (quakeTime / quakeStep);
        for (int i = 0; i < quakeTime / quakeStep; i++)
        {
            shake = new Vector3(Random.Range(-amt, amt), Random.Range(-amt, amt), 0.0f);
            amt -= step;
            yield return new WaitForSeconds(quakeStep);
        }
        shake = Vector3.zero;
    }

    public void SmoothTrigger()
    {
        // Restarts the ease toward the player from zero.
        smoothTime = 0;
    }

    public GameObject fogObj;
    public GameObject snowObj;

    public void fogBtn()
    {
        // Uses activeInHierarchy, so an object under an inactive parent gets switched on.
        if (fogObj.activeInHierarchy){fogObj.SetActive(false);}
        else{fogObj.SetActive(true);}
    }

    public void snowBtn()
    {
        if (snowObj.activeInHierarchy){snowObj.SetActive(false);}
        else{snowObj.SetActive(true);}
    }

    public void NoiseBtn()
    {
        // NoiseAndGrain and BloomOptimized come from the Standard Assets image effects and must be
        // on this object.
        if (GetComponent<NoiseAndGrain>().enabled)
        {GetComponent<NoiseAndGrain>().enabled = false;}
        else
        {GetComponent<NoiseAndGrain>().enabled = true;}
    }

    public void BloomBtn()
    {
        if (GetComponent<BloomOptimized>().enabled)
        { GetComponent<BloomOptimized>().enabled = false; }
        else
        { GetComponent<BloomOptimized>().enabled = true; }
    }
}
