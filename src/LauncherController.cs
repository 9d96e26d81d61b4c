/*
 * Runs an endless timed launch cycle on two slider joints from a coroutine started in Start. Each
 * cycle waits delay3, drives the latch at motor speed 10 for delay1 and at -10 for delay2, then
 * plays the audio and turns the slide's motor on for one second. One cycle takes delay3 + delay1 +
 * delay2 + 1 seconds; for example, 2 + 1 + 1 + 1 gives 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LauncherController : MonoBehaviour
{
    public GameObject slideObj;
    public GameObject latchObj;

    public float delay1;
    public float delay2;
    public float delay3;

    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Launcher());
    }

    IEnumerator Launcher()
    {
        bool repeat = true;
        while (repeat == true)
        {
            yield return new WaitForSeconds(delay3);

            // JointMotor2D is a struct, so tempMotor is a copy; a speed change reaches the joint
            // only when the copy is assigned back, as below.
            JointMotor2D tempMotor = latchObj.GetComponent<SliderJoint2D>().motor;
            latchObj.GetComponent<SliderJoint2D>().useLimits = false;
            latchObj.GetComponent<SliderJoint2D>().motor = tempMotor;
            latchObj.GetComponent<SliderJoint2D>().useLimits = true;
            tempMotor.motorSpeed = 10;
            latchObj.GetComponent<SliderJoint2D>().motor = tempMotor;
            yield return new WaitForSeconds(delay1);
            latchObj.GetComponent<SliderJoint2D>().useLimits = false;
            latchObj.GetComponent<SliderJoint2D>().motor = tempMotor;
            latchObj.GetComponent<SliderJoint2D>().useLimits = true;
            tempMotor.motorSpeed = -10;
            latchObj.GetComponent<SliderJoint2D>().motor = tempMotor;
            yield return new WaitForSeconds(delay2);
            GetComponent<AudioSource>().Play();
            slideObj.GetComponent<SliderJoint2D>().useLimits = false;
            slideObj.GetComponent<SliderJoint2D>().useLimits = true;
            slideObj.GetComponent<SliderJoint2D>().useMotor = true;
            yield return new WaitForSeconds(1);
            slideObj.GetComponent<SliderJoint2D>().useLimits = false;
            slideObj.GetComponent<SliderJoint2D>().useLimits = true;
            slideObj.GetComponent<SliderJoint2D>().useMotor = false;           
            

        }
    }
}
