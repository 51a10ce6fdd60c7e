// Stand-in for the Unity engine (not Unity's code): renderers, materials, the camera, particles, audio
// and animation. Nothing is drawn or heard; the player's `screen` command prints what would be drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture { }

    /// <summary>Art is a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; } = new Texture2D();

        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        /// <summary>
        /// The shader is ignored and the setters below have empty bodies, so nothing set on a
        /// material is kept or can be read back, whereas Unity's Material stores both.
        /// </summary>
        public Material(Shader shader) { }

        public void SetFloat(string name, float value) { }
        public void SetInt(string name, int value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public class Renderer : Component
    {
        private Material instance;

        public bool enabled { get; set; } = true;

        /// <summary>The renderer's own instance of its material, made on first use.</summary>
        public Material material => instance ?? (instance = new Material((Shader) null));
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
    }

    public static class Graphics
    {
        /// <summary>
        /// Empty, so dest is left untouched, whereas Unity renders source into dest through the
        /// material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>Orthographic: world points follow from the position, orthographicSize and the screen's aspect.</summary>
    public class Camera : Behaviour
    {
        private Matrix4x4? custom;

        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = Color.black;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float aspect => (float) Screen.width / Screen.height;

        public Matrix4x4 projectionMatrix
        {
            get => custom ?? Matrix4x4.Scale(new Vector3(1f / (orthographicSize * aspect), 1f / orthographicSize, -0.002f));
            set => custom = value;
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            // The result takes v.z unchanged as its z, whereas Unity treats z as a distance from
            // the camera and adds it along the view direction.
            return new Vector3(p.x + (2f * v.x - 1f) * orthographicSize * aspect, p.y + (2f * v.y - 1f) * orthographicSize, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren)) system.isPlaying = false;
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren
            ? transform.SelfAndDescendants().Select(t => t.GetComponent<ParticleSystem>()).Where(p => p != null)
            : new[] { this };

        /// <summary>A copy whose setters write through to its system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient(system.startColor);
                set => system.startColor = value.color;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }
        }
    }

    public class AudioSource : Behaviour
    {
        public void Play() { }
    }

    public class Animation : Behaviour
    {
        public void Play() { }
        public void Stop() { }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }

    public class Font : Object { }
}
