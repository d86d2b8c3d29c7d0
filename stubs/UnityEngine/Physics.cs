// Stands in for the Unity engine's physics (not rebuilt): axis-aligned boxes, a box-shaped
// character controller and rays against the boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A solid box of the object's size around its position.
    /// </summary>
    public class BoxCollider : Component
    {
        internal Vector3 min => transform.position - transform.localScale * 0.5f;
        internal Vector3 max => transform.position + transform.localScale * 0.5f;

        /// <summary>
        /// Whether a box of half size half at center comes within margin of this one on every axis.
        /// </summary>
        internal bool Near(Vector3 center, Vector3 half, float margin)
        {
            for (int axis = 0; axis < 3; axis++)
            {
                if (center[axis] - half[axis] >= max[axis] + margin || center[axis] + half[axis] <= min[axis] - margin)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }

    /// <summary>
    /// A box of radius 0.5 and height 2 around the object's position, scaled with the object.
    /// </summary>
    public class CharacterController : Component
    {
        private const float Contact = 0.01f;

        public bool isGrounded { get; private set; }

        /// <summary>
        /// Moves axis by axis, stopping at the surface of the boxes in the way, then sends
        /// OnControllerColliderHit for each box it touches, the one it stands on included.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            Vector3 scale = transform.localScale;
            Vector3 half = new Vector3(0.5f * scale.x, scale.y, 0.5f * scale.z);
            List<BoxCollider> boxes = Physics.Boxes(gameObject).ToList();
            Vector3 center = transform.position;
            for (int axis = 0; axis < 3; axis++)
            {
                if (motion[axis] == 0)
                {
                    continue;
                }
                center[axis] += motion[axis];
                foreach (BoxCollider box in boxes)
                {
                    if (box.Near(center, half, -0.0001f))
                    {
                        center[axis] = motion[axis] > 0 ? box.min[axis] - half[axis] : box.max[axis] + half[axis];
                    }
                }
            }
            transform.position = center;

            List<BoxCollider> touched = boxes.Where(b => b.Near(center, half, Contact)).ToList();
            isGrounded = touched.Any(b => System.Math.Abs(b.max.y - (center.y - half.y)) < Contact);
            foreach (BoxCollider box in touched)
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Host.Send(behaviour, "OnControllerColliderHit", new ControllerColliderHit(box.gameObject));
                }
            }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Whether a box lies along the ray within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            foreach (BoxCollider box in Boxes(null))
            {
                float near = 0f;
                float far = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (direction[axis] == 0)
                    {
                        if (origin[axis] < box.min[axis] || origin[axis] > box.max[axis])
                        {
                            far = -1f;
                        }
                        continue;
                    }
                    float a = (box.min[axis] - origin[axis]) / direction[axis];
                    float b = (box.max[axis] - origin[axis]) / direction[axis];
                    near = System.Math.Max(near, System.Math.Min(a, b));
                    far = System.Math.Min(far, System.Math.Max(a, b));
                }
                if (near <= far)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The enabled boxes of live, active objects, but for those of one object.
        /// </summary>
        internal static IEnumerable<BoxCollider> Boxes(GameObject except)
        {
            return Host.objects.Where(g => g != except && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<BoxCollider>())
                .Where(b => b.enabled);
        }
    }
}
