// Stand-in for the Unity engine's physics and camera (UnityEngine): 2D bodies with linear drag,
// box colliders whose overlaps raise trigger messages (EngineHost.StepPhysics), raycasts against
// 3D boxes on the masked layers, and an orthographic camera that turns screen points into rays.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float mass = 1f;

        /// <summary>
        /// Force mode changes velocity at once by force × Time.deltaTime / mass, whereas Unity
        /// applies it on the next physics step using the fixed time step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.deltaTime / mass);
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics
    {
        // Only boxes on a layer of the mask are hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled && ((1 << b.gameObject.layer) & layerMask) != 0))
            {
                // Box bounds ignore the transform's scale and rotation, which Unity applies. A ray
                // that starts inside a box hits it at distance 0, where Unity skips that box.
                Vector3 min = box.transform.position + box.center - box.size / 2, max = min + box.size;
                float near = 0f, far = maxDistance;
                if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    || !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    || !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)
                    || near >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = box };
            }
            return hitInfo.collider != null;
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0f) return origin >= min && origin <= max;
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            var offset = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, 0);
            return new Ray(transform.position + offset, new Vector3(0, 0, 1));
        }
    }
}
