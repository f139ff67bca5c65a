// Stand-in for the Unity engine (colliders): plain components with their shapes; there is no physics.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// The box here ignores rotation and has no offset, unlike Unity, whose bounds enclose the
        /// rotated box shifted by its offset.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0) return base.bounds;
                Vector3[] world = points.Select(p => transform.TransformPoint(p)).ToArray();
                var b = new Bounds(world[0], Vector3.zero);
                foreach (Vector3 p in world) b.Encapsulate(p);
                return b;
            }
        }
    }

    public sealed class BoxCollider : Behaviour { }
}
