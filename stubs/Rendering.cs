// Plain stand-in for the Unity engine's rendering pieces (Renderer, MeshRenderer, Material, Sprite,
// ParticleSystem), so the game's scripts can run without Unity. They hold their state; nothing is drawn.
namespace UnityEngine
{
    // A blank material: the scene builders make them with new Material()
    public class Material : Object
    {
    }

    // A blank sprite: the scene builders make them with new Sprite()
    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The material given to this renderer (shared as given: no per-renderer copy is made)
        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        [System.NonSerialized] bool m_Playing;

        // Once played it counts as playing (it has no duration here)
        public bool isPlaying
        {
            get { return m_Playing && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            m_Playing = true;
        }
    }
}
