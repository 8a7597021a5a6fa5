// Stand-in for Unity: textures, materials, renderers, animators, audio, fonts and cameras.
// Nothing is rendered and no sound is heard: each keeps the state that the game sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (pixels == null)
            {
                pixels = new Color[width * height];
                for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
            }
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// Unlike Unity, this takes the single nearest pixel, clamped to the edges, with no
        /// blending and no wrap. An unwritten texture reads white.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (pixels == null) return Color.white;
            int x = Mathf.Clamp(Mathf.FloorToInt(u * width), 0, width - 1), y = Mathf.Clamp(Mathf.FloorToInt(v * height), 0, height - 1);
            return pixels[y * width + x];
        }

        /// <summary>
        /// This is empty, whereas Unity uploads the pixel changes here.
        /// </summary>
        public void Apply() { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        public Material material { get { return shared ?? (shared = new Material()); } set { shared = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool b; bools.TryGetValue(name, out b); return b; }
        /// <summary>
        /// Triggers are not stored here, unlike Unity.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying never turns false again, while in Unity it does once the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Unity plays the clip at a temporary source placed at the given position. Here the
            // clip is only recorded in Engine.Sounds, and the position is ignored.
            Engine.Sounds.Add(new KeyValuePair<AudioClip, float>(clip, volume));
        }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelHeight { get { return Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.Live)
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled) return g.GetComponent<Camera>();
                return null;
            }
        }

        public void Render() { }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0), aspect = (float)Screen.width / Screen.height;
            return new Vector3((l.x / (l.z * tan * aspect) + 1f) * 0.5f * Screen.width, (l.y / (l.z * tan) + 1f) * 0.5f * Screen.height, l.z);
        }
    }
}
