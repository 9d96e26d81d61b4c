/*
 * Runs each craft through key presses and timed frame runs, then checks the physics, particles,
 * sounds and fuel that result. It also damages parts to show which hits wreck a craft and when.
 * Each test builds its scene with Load or with Play, whose builder adds crafts and returns the
 * ones the player controls. Time then moves on through Engine.Run, Step, Hold and Tap, so timings
 * such as the wreck delay of about four seconds are checked on both sides. Fuel is checked against
 * narrow ranges around the expected level, not exact values.
 */
using UnityEngine;
using Xunit;

/// <summary>The crafts: engines, fuel, doors, feet, clamps, magnets and damage.</summary>
public class CraftTests : SceneTest
{
    /// <summary>
    /// Tells whether a part's particle system is emitting; every engine and thruster check here
    /// uses this to tell on from off.
    /// </summary>
    static bool Emitting(GameObject o) => o.GetComponent<ParticleSystem>().isEmitting;
    /// <summary>
    /// Current motor speed of a part's hinge joint, which is what drives the wheels, the MagBuggy
    /// arm and the CargoBuggy and CargoCarrier doors.
    /// </summary>
    static float Motor(GameObject o) => o.GetComponent<HingeJoint2D>().motor.motorSpeed;
    /// <summary>
    /// Current motor speed of a part's slider joint, which drives the Carrier feet and doors and
    /// the CargoCarrier feet.
    /// </summary>
    static float Slider(GameObject o) => o.GetComponent<SliderJoint2D>().motor.motorSpeed;

    [Fact]
    public void LanderMainEngineLiftsBurnsFuelAndRaisesDustNearTheGround()
    {
        Load();
        // Gravity is off so that the upward velocity checked later comes from thrust alone.
        Get<Rigidbody2D>("Lander").gravityScale = 0;
        // Lets the scene run for a second before any key is pressed.
        Engine.Run(1);
        Lander l = Get<Lander>("Lander");
        Engine.Press("s");
        Engine.Run(0.5f);
        Assert.True(Emitting(l.enginePSObj));
        Assert.True(l.engineSFXObj.activeSelf);
        Assert.True(Get<Rigidbody2D>("Lander").velocity.y > 0);
        // Child 1 of the scatter object is the dust emitter, and the scatter object itself sits at
        // ground height y = 0 while the lander is low.
        Assert.True(Emitting(l.engineScatterObj.transform.GetChild(1).gameObject));
        Assert.Equal(0, l.engineScatterObj.transform.position.y, 3);
        Engine.Run(0.5f);
        // One second of main engine in all leaves about half a tank, so the main engine burns
        // roughly 0.5 per second out of a full 1.
        Assert.InRange(GM.fuel, 0.49f, 0.52f);
        // Dust stops once the nozzle is more than 20 units above the ground.
        Find("Lander").transform.position = new Vector3(0, 40, 0);
        Engine.Run(0.1f);
        Assert.False(Emitting(l.engineScatterObj.transform.GetChild(0).gameObject));
        Engine.Release("s");
        Engine.Run(0.1f);
        // Releasing s stops the flame and the engine sound within 0.1 s.
        Assert.False(Emitting(l.enginePSObj));
        Assert.False(l.engineSFXObj.activeSelf);
    }

    [Fact]
    public void LanderThrustersTurnItAndBurnATenth()
    {
        Load();
        Engine.Run(1);
        Lander l = Get<Lander>("Lander");
        // Turning with a gives a negative, clockwise angular velocity and switches the thruster
        // sound on.
        Hold("a", 1);
        Assert.True(Get<Rigidbody2D>("Lander").angularVelocity < 0);
        Assert.True(l.thrusterSFXObj.activeSelf);
        // Pressing d fires the right-hand thrusters and leaves the left ones dark.
        Engine.Press("d");
        Engine.Run(0.1f);
        Assert.True(Emitting(l.rhsThrusterPSObj[0]));
        Assert.False(Emitting(l.lhsThrusterPSObj[0]));
        Engine.Release("d");
        Engine.Step();
        // The thrusters ran about 1.1 s in all, at a tenth of the main engine's rate, about 0.05
        // per second, so about 0.945 is left, inside the 0.943 to 0.953 range.
        Assert.InRange(GM.fuel, 0.943f, 0.953f);
    }

    [Fact]
    public void LanderDamageDisablesItsPartAndWrecksItFourSecondsLater()
    {
        Load();
        Engine.Run(1);
        Lander l = Get<Lander>("Lander");
        // A hull hit marks the run as damaged at once, before any wreck.
        l.DamageReceiver("hull");
        Assert.True(GM.damaged);
        l.DamageReceiver("thruster");
        // After a thruster hit the left thruster no longer fires.
        Hold("a", 0.2f);
        Assert.False(Emitting(l.lhsThrusterPSObj[0]));
        Hold("s", 0.2f);
        // Any damaged part wrecks the lander, which shuts the main engine down too.
        Assert.False(Emitting(l.enginePSObj));
        // At 3.9 s after the first hit the lander has played its sound but its body still shows;
        // by 4.1 s the body is swapped for the explosion and the run is wrecked.
        Engine.Run(3.5f);
        Assert.True(Find("Lander").GetComponent<AudioSource>().played);
        Assert.True(l.bodyObj.activeSelf);
        Engine.Run(0.2f);
        Assert.False(l.bodyObj.activeSelf);
        Assert.True(l.explodeObj.activeSelf);
        Assert.True(GM.wrecked);
        // The failure panel follows about four seconds after the wreck.
        Engine.Run(4.1f);
        Assert.True(GM.gameFailedObj.activeSelf);
    }

    /// <summary>
    /// Builds a magnet whose hinge starts disabled, so it holds nothing, with three child lights;
    /// the tests read red as not grabbing, yellow as ready and green as holding.
    /// </summary>
    static GameObject MagnetObj(GameObject parent)
    {
        GameObject m = Part("Magnet", parent);
        m.GetComponent<HingeJoint2D>().enabled = false;
        Magnet magnet = m.AddComponent<Magnet>();
        magnet.lightGreen = Part("lightGreen", m);
        magnet.lightYellow = Part("lightYellow", m);
        magnet.lightRed = Part("lightRed", m);
        return m;
    }

    [Fact]
    public void LifterEnginesBurnEachAndMagnetTogglesWithItsTimer()
    {
        Lifter lifter = null;
        // The builder returns the crafts the player controls, here only the lifter, with a burn of
        // 0.1 and a magnet timer of two seconds.
        Play(() => { lifter = Craft<Lifter>("Lifter"); lifter.fuelBurn = 0.1f; lifter.magnetTime = 2; lifter.magnetObj = MagnetObj(lifter.gameObject); return new[] { lifter.gameObject }; });
        Engine.Press("a");
        // Both engines run together for one second, because a is already down while d is held.
        Hold("d", 1);
        Engine.Release("a");
        Assert.True(Emitting(lifter.lhsEnginePSObj));
        Assert.True(Emitting(lifter.rhsEnginePSObj));
        Engine.Step();
        // Each engine burns fuelBurn per second, so 0.1 from each of the two engines over one
        // second leaves about 0.8.
        Assert.InRange(GM.fuel, 0.79f, 0.81f);

        // After r the red light stays on through 1.5 s and turns yellow by 2.1 s, in line with
        // magnetTime 2.
        Hold("r", 0.5f);
        Assert.True(lifter.magnetObj.GetComponent<Magnet>().lightRed.activeSelf);
        Engine.Run(1);
        Assert.True(lifter.magnetObj.GetComponent<Magnet>().lightRed.activeSelf);
        Engine.Run(0.6f);
        Assert.True(lifter.magnetObj.GetComponent<Magnet>().lightYellow.activeSelf);

        // With the right engine damaged, d no longer fires it, and the lifter wrecks within four
        // seconds.
        lifter.DamageReceiver("RhsEngine");
        Hold("d", 0.2f);
        Assert.False(Emitting(lifter.rhsEnginePSObj));
        Engine.Run(4);
        Assert.True(lifter.explodeObj.activeSelf);
        Assert.True(GM.wrecked);
    }

    [Fact]
    public void BuggyDrivesItsWheelsBurnsFuelAndWrecksOnATankHit()
    {
        Buggy b = null;
        // speed becomes the wheel motor speed directly, and fuelBurn 1 means one second of driving
        // leaves about 0.9 fuel.
        Play(() => { b = Craft<Buggy>("Buggy"); b.speed = 300; b.fuelBurn = 1; return new[] { b.gameObject }; });
        Engine.Press("d");
        Engine.Run(1);
        Assert.Equal(300, Motor(b.wheelObj[0]));
        // Driving sets the engine volume to full.
        Assert.Equal(1, b.engineSFXObj.GetComponent<AudioSource>().volume);
        Engine.Release("d");
        Engine.Step();
        Assert.InRange(GM.fuel, 0.895f, 0.905f);
        Hold("a", 0.1f);
        // Reversing turns the wheels the other way at the same speed.
        Assert.Equal(-300, Motor(b.wheelObj[1]));
        Engine.Run(0.1f);
        // 0.1 s after release the wheels stop and the engine goes quiet.
        Assert.Equal(0, Motor(b.wheelObj[0]));
        Assert.Equal(0, b.engineSFXObj.GetComponent<AudioSource>().volume);

        // A wheel hit does not wreck the buggy, even 4.1 s later.
        b.DamageReceiver("wheel");
        Engine.Run(4.1f);
        Assert.False(GM.wrecked);
        // A tank hit cuts the drive at once and wrecks the buggy between 3.9 and 4.1 seconds
        // later.
        b.DamageReceiver("tank");
        Hold("d", 0.1f);
        Assert.Equal(0, Motor(b.wheelObj[0]));
        Engine.Run(3.8f);
        Assert.False(GM.wrecked);
        Engine.Run(0.2f);
        Assert.True(GM.wrecked);
    }

    [Fact]
    public void MagBuggyArmTurnsWithinItsAnglesAndMagnetAndTankWork()
    {
        MagBuggy b = null;
        Play(() =>
        {
            b = Craft<MagBuggy>("MagBuggy");
            // The arm motor runs at lifterSpeed, and magnetTime 1 makes the red light last about a
            // second.
            b.speed = 100; b.lifterSpeed = 90; b.magnetTime = 1;
            b.magnetObj = MagnetObj(b.gameObject);
            return new[] { b.gameObject };
        });
        Hold("d", 0.2f);
        Assert.Equal(100, Motor(b.wheelObj[0]));
        // q drives the arm at -90; after 2.5 s in all the motor has stopped with the arm at about
        // -180 degrees.
        Engine.Press("q");
        Engine.Run(1);
        Assert.Equal(-90, Motor(b.lifterObj));
        Engine.Run(1.5f);
        Assert.Equal(0, Motor(b.lifterObj));
        Assert.InRange(b.lifterObj.GetComponent<HingeJoint2D>().jointAngle, -183, -180);
        Engine.Release("q");
        // e drives the arm back at +90, and within 3 s the motor has stopped again at the other
        // end.
        Engine.Press("e");
        Engine.Run(0.5f);
        Assert.Equal(90, Motor(b.lifterObj));
        Engine.Run(2.5f);
        Assert.Equal(0, Motor(b.lifterObj));
        Engine.Release("e");

        // With a one-second timer, red shows on the toggle and yellow 1.1 s later.
        Hold("r", 0.1f);
        Assert.True(b.magnetObj.GetComponent<Magnet>().lightRed.activeSelf);
        Engine.Run(1);
        Assert.True(b.magnetObj.GetComponent<Magnet>().lightYellow.activeSelf);

        // A tank hit wrecks the MagBuggy within 4.1 s.
        b.DamageReceiver("tank");
        Engine.Run(4.1f);
        Assert.True(GM.wrecked);
    }

    [Fact]
    public void CargoBuggyDoorsToggleOnceACooldownAndBodyDamageWrecks()
    {
        CargoBuggy b = null, demo = null;
        Play(() =>
        {
            // The demo buggy is built but not returned, so it is not one of the player's crafts.
            b = Craft<CargoBuggy>("CargoBuggy"); b.speed = 200; b.fuelBurn = 1;
            demo = Craft<CargoBuggy>("DemoBuggy"); demo.demo = true; demo.speed = 200;
            return new[] { b.gameObject };
        });
        Hold("a", 0.2f);
        Assert.Equal(-200, Motor(b.wheelObj[1]));
        // h opens the doors: door 0 runs at -10 and door 1 at +10, both with a low torque of 100,
        // and the door sound plays.
        Engine.Press("h");
        Engine.Run(1);
        HingeJoint2D door = b.door[0].GetComponent<HingeJoint2D>();
        Assert.Equal(-10, door.motor.motorSpeed);
        Assert.Equal(100, door.motor.maxMotorTorque);
        Assert.Equal(10, Motor(b.door[1]));
        Assert.True(b.doorOpenSFXObj.activeSelf);
        // While h stays held the doors keep opening through 2 s; by 4.1 s they have toggled to
        // closing, with door 0 at +10 and torque 3000.
        Engine.Run(1);
        Assert.Equal(-10, door.motor.motorSpeed);
        Engine.Run(2.1f);
        Engine.Release("h");
        Assert.Equal(10, door.motor.motorSpeed);
        Assert.Equal(3000, door.motor.maxMotorTorque);

        // A wheel hit leaves the cargo buggy running, but a body hit wrecks it at once with no
        // four-second wait.
        b.DamageReceiver("wheel");
        Assert.False(GM.wrecked);
        // A demo buggy has no GameManager to report to, made active or wrecked.
        demo.SendMessage("Activate", true);
        Engine.Run(0.1f);
        demo.DamageReceiver("body");
        Assert.False(GM.wrecked);
        b.DamageReceiver("body");
        Assert.True(GM.wrecked);
    }

    [Fact]
    public void CarrierEnginesFeetDoorsClampsOverrideAndDamage()
    {
        // The second carrier carries its own object but is not returned, which shows that the
        // clamp keys reach only the active carrier.
        Carrier c = null, other = null;
        Play(() =>
        {
            c = Craft<Carrier>("Carrier");
            // engineBias 1.5 makes the right engine push 1.5 times as hard as the left, which is
            // checked below as a ratio of velocities.
            c.enginePower = 10; c.engineBias = 1.5f; c.fuelBurn = 0.05f;
            c.landerObj = Part("Carried", null);
            other = Craft<Carrier>("OtherCarrier");
            other.landerObj = Part("OtherCarried", null);
            return new[] { c.gameObject };
        });
        Engine.Press("a");
        Hold("d", 1);
        Engine.Release("a");
        float lhs = c.lhsBodyObj.GetComponent<Rigidbody2D>().velocity.y, rhs = c.rhsBodyObj.GetComponent<Rigidbody2D>().velocity.y;
        Assert.Equal(1.5f, rhs / lhs, 3);
        Assert.True(Emitting(c.rhsEnginePSObj));
        Engine.Step();
        // Two engines at 0.05 each over one second leave about 0.9.
        Assert.InRange(GM.fuel, 0.895f, 0.905f);

        // The main engine pushes the carrier along +x and lights main engine 1.
        Hold("s", 0.5f);
        Assert.True(c.lhsBodyObj.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.True(Emitting(c.mainEngineObj[1]));

        // g lowers the feet, with the slider at 0.5 and the open sound playing; h then runs door
        // 1's slider at 4.
        Hold("g", 0.5f);
        Assert.Equal(0.5f, Slider(c.foot[0]));
        Assert.True(c.footOpenSFXObj.activeSelf);
        Hold("h", 0.5f);
        Assert.Equal(4, Slider(c.door[1]));

        // Clamping with n hides the carried object while it is held.
        Tap("n");
        Assert.False(c.landerObj.activeSelf);
        // The keys work the active carrier's clamps only.
        Assert.True(other.landerObj.activeSelf);
        // Gives the carrier motion and a tilt so the release has values to copy.
        Rigidbody2D body = c.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(3, -1);
        body.angularVelocity = 5;
        c.transform.rotation = Quaternion.Euler(0, 0, 10);
        // Releasing with m shows the object again at landerPositionObj, with the carrier's
        // velocity, angular velocity and z rotation; the positions are compared as formatted text.
        Tap("m");
        Assert.True(c.landerObj.activeSelf);
        Assert.Equal(body.velocity, c.landerObj.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(5, c.landerObj.GetComponent<Rigidbody2D>().angularVelocity);
        Assert.Equal(c.landerPositionObj.transform.position.ToString(), c.landerObj.transform.position.ToString());
        Assert.Equal(c.transform.rotation.eulerAngles.z, c.landerObj.transform.rotation.eulerAngles.z, 3);
        GameObject carried = c.landerObj;
        // With landerObj cleared, clamping again leaves the released object alone.
        c.landerObj = null;
        Tap("n");
        Assert.True(carried.activeSelf);

        // A main-engine hit keeps the main engine dark until SetMainEngine true turns it back on.
        c.DamageReceiver("mainEngine");
        Hold("s", 0.2f);
        Assert.False(Emitting(c.mainEngineObj[0]));
        c.SendMessage("SetMainEngine", true);
        Engine.Run(0.2f);
        Assert.True(Emitting(c.mainEngineObj[0]));
        // A body hit wrecks the carrier and marks the run damaged at once.
        c.DamageReceiver("body");
        Assert.True(GM.wrecked);
        Assert.True(GM.damaged);
    }

    [Fact]
    public void CargoCarrierEnginesFeetDoorsAndBodyDamage()
    {
        CargoCarrier c = null, demo = null;
        Play(() =>
        {
            c = Craft<CargoCarrier>("CargoCarrier"); c.enginePower = 10; c.fuelBurn = 0.05f;
            demo = Craft<CargoCarrier>("DemoCarrier"); demo.demo = true;
            return new[] { c.gameObject };
        });
        // d fires only the right engine: the right body rises while the left stays at 0, and 0.05
        // over one second leaves about 0.95.
        Hold("d", 1);
        Assert.True(c.rhsBodyObj.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Equal(0, c.lhsBodyObj.GetComponent<Rigidbody2D>().velocity.y);
        Engine.Step();
        Assert.InRange(GM.fuel, 0.945f, 0.955f);
        // The feet start down, so the first press raises them.
        Hold("g", 0.2f);
        Assert.Equal(-0.5f, Slider(c.foot[1]));
        Assert.True(c.footCloseSFXObj.activeSelf);
        Hold("h", 0.2f);
        // h starts door 0's hinge at -10.
        Assert.Equal(-10, Motor(c.door[0]));
        // The demo carrier ignores a body hit; the player's carrier wrecks, and after that d no
        // longer lights its engine.
        demo.DamageReceiver("body");
        Assert.False(GM.wrecked);
        c.DamageReceiver("body");
        Assert.True(GM.wrecked);
        Hold("d", 0.2f);
        Assert.False(Emitting(c.rhsEnginePSObj));
    }

    [Fact]
    public void MagnetGrabsAMagneticBodyNearAPointAndLetsGoPastItsBreakDistance()
    {
        Load();
        GameObject m = MagnetObj(null);
        Magnet magnet = m.GetComponent<Magnet>();
        // breakThreshold 1 sets how far the held body may move before the magnet lets go.
        magnet.breakThreshold = 1;
        GameObject cargo = Part("Cargo", null);
        // The cargo sits at x 3 and its Point child at local -2.5, which is world x 0.5; the
        // rock's only point, FarPoint, sits at local x 3.
        cargo.transform.position = new Vector3(3, 0, 0);
        GameObject point = Obj("Point", cargo);
        point.transform.localPosition = new Vector3(-2.5f, 0, 0);
        GameObject rock = Part("Rock", null);
        Obj("FarPoint", rock).transform.localPosition = new Vector3(3, 0, 0);
        Engine.Step();

        // An untagged body is ignored, so the hinge stays off.
        m.SendMessage("OnCollisionEnter2D", new Collision2D(cargo));
        Assert.False(m.GetComponent<HingeJoint2D>().enabled);
        cargo.tag = "Magnetic";
        rock.tag = "Magnetic";
        // A Magnetic body whose only point lies farther out is ignored as well.
        m.SendMessage("OnCollisionEnter2D", new Collision2D(rock));
        Assert.False(m.GetComponent<HingeJoint2D>().enabled);
        // The tagged cargo is grabbed: the hinge connects to its body at the point's local offset
        // of -2.5, and the green light shows.
        m.SendMessage("OnCollisionEnter2D", new Collision2D(cargo));
        HingeJoint2D joint = m.GetComponent<HingeJoint2D>();
        Assert.True(joint.enabled);
        Assert.Same(cargo.GetComponent<Rigidbody2D>(), joint.connectedBody);
        Assert.Equal(-2.5f, joint.connectedAnchor.x);
        Assert.True(magnet.lightGreen.activeSelf);

        // Moving the cargo 0.9 from where it was grabbed keeps the hold; 1.1 is more than
        // breakThreshold 1, so it lets go and yellow replaces green.
        cargo.transform.position = new Vector3(3.9f, 0, 0);
        Engine.Step();
        Assert.True(joint.enabled);
        cargo.transform.position = new Vector3(4.1f, 0, 0);
        Engine.Step();
        Assert.False(joint.enabled);
        Assert.True(magnet.lightYellow.activeSelf);
        Assert.False(magnet.lightGreen.activeSelf);

        // SetMagnet switches the magnet to red, and then it does not grab even a tagged body at
        // its grab spot.
        magnet.SetMagnet();
        Assert.True(magnet.lightRed.activeSelf);
        cargo.transform.position = new Vector3(3, 0, 0);
        m.SendMessage("OnCollisionEnter2D", new Collision2D(cargo));
        Assert.False(joint.enabled);
    }

    [Fact]
    public void BrokenHingeReportsItsPartAndPropExplodesAndPushesWhatHitIt()
    {
        Buggy b = null;
        GameObject tank = null;
        Play(() =>
        {
            b = Craft<Buggy>("Buggy"); b.speed = 100;
            // The tank's Hinge carries breakType tank, and its sparks start hidden.
            tank = Part("Tank", b.gameObject);
            Hinge h = tank.AddComponent<Hinge>();
            h.breakType = "tank";
            h.particleObj = Part("Sparks", tank);
            h.particleObj.SetActive(false);
            return new[] { b.gameObject };
        });
        // A broken tank joint shows the sparks, plays the sound and wrecks the buggy within 4.1 s,
        // just as a direct tank hit does.
        tank.SendMessage("OnJointBreak2D", tank.GetComponent<HingeJoint2D>());
        Assert.True(tank.GetComponent<Hinge>().particleObj.activeSelf);
        Assert.True(tank.GetComponent<AudioSource>().played);
        Engine.Run(4.1f);
        Assert.True(GM.wrecked);

        // When its joint breaks, a prop shows its explosion, hides its parts and pushes the body
        // that hit it away; the hitter sits at x 2, so the push is toward +x.
        GameObject prop = Obj("Prop");
        Prop p = prop.AddComponent<Prop>();
        p.explosionObj = Obj("Boom", prop, false);
        p.disableObj = new[] { Obj("Crate", prop) };
        GameObject hitter = Part("Hitter", null);
        hitter.transform.position = new Vector3(2, 0, 0);
        Engine.Step();
        prop.SendMessage("OnCollisionEnter2D", new Collision2D(hitter));
        prop.SendMessage("OnJointBreak2D", prop.AddComponent<HingeJoint2D>());
        Assert.True(p.explosionObj.activeSelf);
        Assert.False(p.disableObj[0].activeSelf);
        Engine.Run(0.1f);
        Assert.True(hitter.GetComponent<Rigidbody2D>().velocity.x > 0);

        // Hit first by the ground, which has no body to push, it still hides its parts.
        Prop grounded = Obj("GroundedProp").AddComponent<Prop>();
        grounded.explosionObj = Obj("Boom2", grounded.gameObject, false);
        grounded.disableObj = new[] { Obj("Crate2", grounded.gameObject) };
        Engine.Step();
        grounded.SendMessage("OnCollisionEnter2D", new Collision2D(Obj("Ground2")));
        grounded.SendMessage("OnJointBreak2D", grounded.gameObject.AddComponent<HingeJoint2D>());
        Assert.False(grounded.disableObj[0].activeSelf);
    }
}
