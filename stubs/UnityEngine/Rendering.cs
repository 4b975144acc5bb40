// Stand-in for Unity's rendering, animation and audio components (UnityEngine). Nothing is drawn:
// each keeps the state the game sets and reads back (material on, state played, commands held).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public bool isSupported { get { return !Player.UnsupportedShaders.Contains(name); } }
        /// <summary>
        /// Always returns a new Shader, even for a name no shader has, whereas Unity returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) { id = ids.Count + 1; ids[name] = id; }
            return id;
        }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Vector2 mainTextureOffset;
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
        public Material(Material source) { shader = source.shader; mainTextureOffset = source.mainTextureOffset; name = source.name + " (Instance)"; }
        internal Material() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material instance;
        /// <summary>Each renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null) instance = new Material(sharedMaterial);
                return instance;
            }
            set { instance = value; sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class SkinnedMeshRenderer : Renderer { }
    public class TextMesh : Component { public string text; }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        readonly List<Rendering.CommandBuffer> buffers = new List<Rendering.CommandBuffer>();

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Player.LiveObjects())
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                }
                return null;
            }
        }

        /// <summary>Orthographic: the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Every camera is treated as orthographic here and its rotation is ignored. p.z comes
            // back unchanged as the world z, whereas Unity takes it as a distance in front of the
            // camera.
            float aspect = Screen.width / (float)Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        }

        public void AddCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) { buffers.Add(buffer); }
        public void RemoveCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) { buffers.Remove(buffer); }
        /// <summary>
        /// The event argument is ignored, so every added buffer is returned for any event, whereas
        /// Unity returns only those added for that event.
        /// </summary>
        public Rendering.CommandBuffer[] GetCommandBuffers(Rendering.CameraEvent evt) { return buffers.ToArray(); }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>Keeps the state played and its time; a clip of that state's name fires its events by message.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string currentState { get; private set; }
        public int playCount { get; private set; }
        float stateTime;

        public void Play(string stateName) { Play(stateName, 0, 0); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            stateTime = normalizedTime;
            playCount++;
        }
        public void Play(int stateNameHash) { Play("#" + stateNameHash, 0, 0); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Play("#" + stateNameHash, layer, normalizedTime); }
        public void Rebind() { stateTime = 0; }

        internal void Tick(float dt)
        {
            if (destroyed || !isActiveAndEnabled || runtimeAnimatorController == null || currentState == null) return;
            float before = stateTime;
            stateTime += dt;
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip.name != currentState) continue;
                foreach (AnimationEvent e in clip.events.ToArray())
                {
                    if (e.time > before && e.time <= stateTime) SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>Legacy animation: Play starts its clip.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        float startTime;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; startTime = Time.time; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Empty here; Unity removes the live particles.
        /// </summary>
        public void Clear() { }
        /// <summary>Alive while it plays and its duration has not run out.</summary>
        public bool IsAlive(bool withChildren) { return isPlaying && Time.time - startTime < duration; }
        internal override void OnBecameActive() { if (playOnAwake) Play(); }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, with no clip end to clear it as in Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; Debug.Log("PlayOneShot " + (clip == null ? "null" : clip.name)); }
        internal override void OnBecameActive() { if (playOnAwake) Play(); }
    }

    /// <summary>Immediate-mode GUI: no input reaches it, so no button is ever pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent { AfterForwardAlpha }
    public enum BuiltinRenderTextureType { CameraTarget = 2 }

    public struct RenderTargetIdentifier
    {
        internal string name;
        public static implicit operator RenderTargetIdentifier(int id) { return new RenderTargetIdentifier { name = "#" + id }; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType t) { return new RenderTargetIdentifier { name = t.ToString() }; }
        public override string ToString() { return name; }
    }

    /// <summary>Holds its commands, one line each, in order.</summary>
    public class CommandBuffer
    {
        public readonly List<string> commands = new List<string>();
        public void Clear() { commands.Clear(); }
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) { commands.Add("GetTemporaryRT #" + nameID + " " + width + "x" + height); }
        public void ReleaseTemporaryRT(int nameID) { commands.Add("ReleaseTemporaryRT #" + nameID); }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) { commands.Add("Blit " + source + " " + dest); }
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) { commands.Add("Blit " + source + " " + dest + " " + (mat == null ? "null" : mat.name)); }
        public void SetGlobalFloat(string name, float value) { commands.Add("SetGlobalFloat " + name + " " + value); }
        public void SetGlobalVector(string name, Vector4 value) { commands.Add("SetGlobalVector " + name + " " + value); }
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass) { commands.Add("DrawRenderer " + renderer.name); }
    }
}
