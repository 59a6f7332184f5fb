// Stand-in for Unity's MeshRenderer and BoxCollider: they hold the values the code sets; nothing
// is drawn and nothing collides.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// The box in world space (scaled by the transform, rotation left out).
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }
}
