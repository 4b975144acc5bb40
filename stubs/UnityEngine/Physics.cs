// Stand-in for Unity's 2D physics (UnityEngine), kept plain: a simulated Rigidbody2D moves by its
// velocity each frame; a BoxCollider2D on an object without a body is static; a body whose
// position enters or leaves a static box gets OnCollisionEnter2D/Exit2D naming the box's object.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        internal readonly HashSet<BoxCollider2D> inside = new HashSet<BoxCollider2D>();
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal bool Contains(Vector3 p)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
            return System.Math.Abs(p.x - c.x) <= System.Math.Abs(size.x * s.x) / 2 && System.Math.Abs(p.y - c.y) <= System.Math.Abs(size.y * s.y) / 2;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public BoxCollider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static void Step(float dt)
        {
            Player.bodies.RemoveAll(b => b.destroyed);
            Player.boxes.RemoveAll(b => b.destroyed);
            List<BoxCollider2D> statics = Player.boxes.FindAll(b => b.isActiveAndEnabled && b.GetComponent<Rigidbody2D>() == null);
            foreach (Rigidbody2D body in Player.bodies.ToArray())
            {
                if (body.destroyed) continue;
                if (!body.simulated || !body.gameObject.activeInHierarchy) { body.inside.Clear(); continue; }
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                Vector3 p = body.transform.position;
                foreach (BoxCollider2D box in new List<BoxCollider2D>(body.inside))
                {
                    if (box.destroyed || !statics.Contains(box) || !box.Contains(p))
                    {
                        body.inside.Remove(box);
                        body.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = box.gameObject, collider = box }, SendMessageOptions.DontRequireReceiver);
                    }
                }
                foreach (BoxCollider2D box in statics)
                {
                    if (body.destroyed || !body.simulated) break;
                    if (!body.inside.Contains(box) && box.Contains(p))
                    {
                        body.inside.Add(box);
                        body.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = box.gameObject, collider = box }, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }
}
