// Stand-in for Unity's 2D physics: gravity on simulated bodies and a floor at world y = -1 that
// bounces falling bodies with a collider back up and sends OnCollisionEnter2D.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
    }

    public static class Physics2D
    {
        public const float Floor = -1f;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.s_Bodies.ToArray())
            {
                GameObject go = body.gameObject;
                if (body.m_Destroyed || !body.simulated || !go.activeInHierarchy)
                {
                    continue;
                }
                body.velocity = body.velocity + gravity * (body.gravityScale * dt);
                Vector3 p = body.transform.position + (Vector3)(body.velocity * dt);
                bool landed = body.velocity.y < 0 && p.y <= Floor && go.Find(typeof(Collider2D)) != null;
                if (landed)
                {
                    p.y = Floor;
                    // Each bounce keeps the full vertical speed, with no loss from friction or
                    // bounciness as in Unity.
                    body.velocity = new Vector2(body.velocity.x, -body.velocity.y);
                }
                body.transform.position = p;
                if (landed)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Engine.Call((MonoBehaviour)c, "OnCollisionEnter2D", new Collision2D());
                        }
                    }
                }
            }
        }
    }
}
