// Stand-in for Unity's physics (UnityEngine): axis-aligned boxes, gravity, landing on top of solids,
// and the collision and trigger messages. Rotation is ignored; a side hit does not stop a body.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract (Vector3 min, Vector3 max) box { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal override (Vector3 min, Vector3 max) box
        {
            get
            {
                Vector3 middle = transform.position + center;
                return (middle - size / 2, middle + size / 2);
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        [NonSerialized] Vector3 force;
        [NonSerialized] List<Collider> contacts = new List<Collider>();

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 target)
        {
            // In this stub the move happens at once, whereas Unity carries out MovePosition during
            // the next physics step.
            position = target;
        }

        public void MoveRotation(Quaternion target)
        {
            rotation = target;
        }

        // Applied at the next physics step, as a velocity change of force x step / mass.
        public void AddForce(Vector3 added)
        {
            force += added;
        }

        internal void Step(float step, List<Collider> colliders)
        {
            Collider own = GetComponent<Collider>();
            // Every body in this stub falls at a fixed -9.81 on y, whereas Unity uses
            // Physics.gravity and skips bodies that have useGravity off or are kinematic.
            velocity += (new Vector3(0, -9.81f, 0) + force / mass) * step;
            force = Vector3.zero;
            float bottom = own.box.min.y;
            position += velocity * step;

            // Landing: the bottom came down through the top of a solid that it overlaps across.
            var (min, max) = own.box;
            foreach (Collider c in colliders)
            {
                var other = c.box;
                if (!c.isTrigger && c.gameObject != gameObject && bottom >= other.max.y - 1e-4f && min.y < other.max.y && Across(min, max, other))
                {
                    position += new Vector3(0, other.max.y - min.y, 0);
                    velocity = Vector3.zero;
                    (min, max) = own.box;
                }
            }

            // Contacts: resting on a solid counts; a trigger needs a real overlap.
            List<Collider> now = colliders.FindAll(c =>
            {
                var other = c.box;
                return c.gameObject != gameObject && Across(min, max, other)
                    && (c.isTrigger ? min.y < other.max.y && max.y > other.min.y : min.y <= other.max.y + 1e-4f && max.y >= other.min.y);
            });
            List<Collider> before = contacts;
            contacts = now;
            foreach (Collider c in now)
            {
                if (!before.Contains(c) && gameObject.activeInHierarchy)
                {
                    // In this stub, enter messages go only to the body's own object, whereas Unity
                    // also sends trigger and collision messages to the other collider's object.
                    Engine.SendTo(gameObject, c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", c.isTrigger ? c : new Collision { gameObject = c.gameObject });
                }
            }
            foreach (Collider c in before)
            {
                if (c.isTrigger && !now.Contains(c) && !c.destroyed && c.gameObject.activeInHierarchy && gameObject.activeInHierarchy)
                {
                    Engine.SendTo(gameObject, "OnTriggerExit", c);
                }
            }
        }

        internal void Forget()
        {
            contacts.Clear();
        }

        static bool Across(Vector3 min, Vector3 max, (Vector3 min, Vector3 max) other)
        {
            return min.x < other.max.x && max.x > other.min.x && min.z < other.max.z && max.z > other.min.z;
        }
    }

    static class Physics
    {
        internal static void Step(float step)
        {
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Component c in Engine.components)
            {
                if (c is Collider collider && c.gameObject.activeInHierarchy)
                {
                    colliders.Add(collider);
                }
                else if (c is Rigidbody body)
                {
                    bodies.Add(body);
                }
            }
            foreach (Rigidbody body in bodies)
            {
                // A body switched off forgets its contacts.
                if (body.gameObject.activeInHierarchy)
                {
                    body.Step(step, colliders);
                }
                else
                {
                    body.Forget();
                }
            }
        }
    }
}
