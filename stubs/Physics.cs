// Stand-in for the engine's 2D physics (not the engine itself): bodies integrate gravity, forces
// and torques each fixed step, hinge motors in use spin their body, and rays hit box colliders.
// There is no contact solver: the host's part sends OnCollisionEnter2D and OnJointBreak2D itself.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Simulate(float dt)
        {
            // Each enabled hinge motor sets its body's spin straight to motorSpeed, with no cap
            // from maxMotorTorque and no pull on the connected body, unlike Unity; slider motors
            // move nothing here.
            foreach (HingeJoint2D j in Active<HingeJoint2D>().Where(j => j.enabled && j.useMotor))
                if (j.GetComponent<Rigidbody2D>() is Rigidbody2D body) body.angularVelocity = j.motor.motorSpeed;
            foreach (Rigidbody2D b in Active<Rigidbody2D>()) b.Integrate(dt);
        }

        static T[] Active<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>The nearest active, enabled box collider on the mask's layers along the ray.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction / direction.magnitude;
            RaycastHit2D best = new RaycastHit2D();
            float bestT = distance;
            // Only box colliders can be hit, where Unity tests every 2D collider shape.
            foreach (BoxCollider2D box in Active<BoxCollider2D>().Where(b => b.enabled && (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                Vector2 c = box.transform.position, half = box.size / 2;
                float tMin = 0, tMax = bestT;
                if (!Slab(origin.x, d.x, c.x - half.x, c.x + half.x, ref tMin, ref tMax) ||
                    !Slab(origin.y, d.y, c.y - half.y, c.y + half.y, ref tMin, ref tMax)) continue;
                bestT = tMin;
                best = new RaycastHit2D { collider = box, point = origin + d * tMin };
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (MathF.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = MathF.Max(tMin, MathF.Min(t1, t2));
            tMax = MathF.Min(tMax, MathF.Max(t1, t2));
            return tMin <= tMax;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        Vector2 force;
        float torque, angle;

        /// <summary>The body's angle without wrapping, taken anew when something else turned it.</summary>
        internal float Angle
        {
            get
            {
                float z = transform.rotation.eulerAngles.z;
                if (MathF.Abs((angle % 360 + 360) % 360 - z) > 1e-3f) angle = z;
                return angle;
            }
        }

        /// <summary>
        /// The centre of mass is the transform position here, where Unity works it out from the
        /// attached colliders.
        /// </summary>
        public Vector2 worldCenterOfMass => transform.position;
        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        public void AddForceAtPosition(Vector2 f, Vector2 position)
        {
            force += f;
            Vector2 arm = position - worldCenterOfMass;
            torque += arm.x * f.y - arm.y * f.x;
        }

        internal void Integrate(float dt)
        {
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            // Torque is divided by mass, not by the rotational inertia Unity uses.
            angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            angle = Angle + angularVelocity * dt;
            transform.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class HingeJoint2D : Joint2D
    {
        public JointMotor2D motor;
        public bool useMotor, useLimits;
        public Vector2 connectedAnchor;

        /// <summary>The body's angle against the connected body, in degrees, without wrapping.</summary>
        public float jointAngle => GetComponent<Rigidbody2D>().Angle - (connectedBody ? connectedBody.Angle : 0);
    }

    public class SliderJoint2D : Joint2D
    {
        public JointMotor2D motor;
        public bool useMotor, useLimits;
    }

    /// <summary>What the engine hands OnCollisionEnter2D: the other object that was hit.</summary>
    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Rigidbody2D rigidbody => gameObject.GetComponent<Rigidbody2D>();
        public Transform transform => gameObject.transform;
        public Collision2D(GameObject other) { gameObject = other; }
    }
}
