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
        public bool enabled { get; set; } = true;

        // The material given to this renderer (shared as given: no per-renderer copy is made)
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // Nothing is drawn, and nothing asks whether it plays: playing changes nothing here
        public void Play()
        {
        }
    }
}
