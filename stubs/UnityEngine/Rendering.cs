// Stand-in for Unity's renderers, Material, Light and ParticleSystem (engine stand-in): nothing is drawn; settings are stored.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        private Material m_material;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Material material { get => m_material ??= new Material { name = "Default-Diffuse (Instance)" }; set => m_material = value; }

        // A unit box around the object's position (there is no mesh to measure).
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public enum LightType { Directional = 1, Point = 2 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
    }

    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        // Nothing is emitted, so there is nothing to start, stop or clear.
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }
}
