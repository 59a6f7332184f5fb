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
    }
}
