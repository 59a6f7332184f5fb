// Stand-in for Unity's MeshRenderer, Collider, BoxCollider, Collider2D and BoxCollider2D: they hold the values the code
// sets; nothing is drawn and nothing collides.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// The collider in world space; a point at the transform's position unless a shape says.
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// The box in world space, from the transform's position and scale.
        public override Bounds bounds => BoxBounds(transform, center, size);

        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size) => new Bounds(t.TransformPoint(center), Vector3.Scale(size, t.lossyScale));
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }

        public Vector2 size { get; set; } = Vector2.one;

        public Bounds bounds => BoxCollider.BoxBounds(transform, offset, size);
    }
}
