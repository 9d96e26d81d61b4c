/*
 * Intro camera: after a one-second wait it eases the orthographic size toward 150 and glides the
 * camera's x and y toward the origin.
 */
using UnityEngine;

public class CameraLvlEIntro : MonoBehaviour
{
    private float zoomSpeedMax = 0.1f;

    private float dT;
    public float smoothTime = 10.0f;
    private Vector2 transVec;
    private float zoomSpeed;
    private float motionDelay;


    void Start()
    {
        transVec = transform.position;
        motionDelay = Time.time + 1.0f;
        Debug.Log(transVec);
    }

    void LateUpdate()
    {
        // dT ends each frame as Time.time, so this gives seconds since the last frame; the large
        // first-frame value falls inside the one-second wait.
        dT = Time.time - dT;

        if (Time.time > motionDelay)
        {
            if (zoomSpeed < zoomSpeedMax) { zoomSpeed += smoothTime; }
            float orthoSize = 150;
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, orthoSize, dT * zoomSpeed);

            transVec = Vector2.MoveTowards(transVec, new Vector2(0,0), 10 * dT);
            Vector3 updateVec = new Vector3(transVec.x, transVec.y, transform.position.z);
            if (smoothTime < 1.0f) { smoothTime += dT;}
            transform.position = Vector3.Lerp(transform.position, updateVec, dT * smoothTime);
        }
        
        dT = (Time.time);
    }
}
