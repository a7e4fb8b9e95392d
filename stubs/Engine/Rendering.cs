// Stand-in for the Unity engine's cameras, renderers, assets, screen, input, audio sources and
// player prefs. Nothing is drawn: cameras map screen points to the world, renderers learn when
// they enter or leave a camera's view, and input is the state the start sets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();
        public float orthographicSize = 5;
        public int cullingMask = -1;

        internal override void Created() { all.Add(this); }
        internal override void Removed() { all.Remove(this); }

        /// <summary>
        /// No check is made that the camera component is enabled, unlike Unity, where Camera.main
        /// only considers enabled cameras tagged MainCamera.
        /// </summary>
        public static Camera main { get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g ? g.GetComponent<Camera>() : null; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        /// <summary>
        /// The camera is always treated as orthographic and unrotated, looking along +z, whereas
        /// Unity's mapping depends on the projection and on the camera's rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }

        internal bool Sees(Renderer r)
        {
            if (!enabled || !gameObject.activeInHierarchy || (cullingMask & 1 << r.gameObject.layer) == 0) return false;
            Vector3 c = transform.position, p = r.transform.position, e = r.Extents;
            float h = orthographicSize, w = h * aspect;
            return Math.Abs(p.x - c.x) <= w + e.x && Math.Abs(p.y - c.y) <= h + e.y;
        }
    }

    public class Sprite : Object
    {
        /// <summary>Size in world units; the placeholders are blank squares of one unit.</summary>
        public Vector2 size = Vector2.one;
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Renderer : Component
    {
        internal static readonly List<Renderer> all = new List<Renderer>();
        public bool enabled = true;
        public bool isVisible { get; private set; }

        internal override void Created() { all.Add(this); }
        internal override void Removed() { all.Remove(this); }
        internal virtual Vector3 Extents { get { return Vector3.zero; } }

        /// <summary>Sends OnBecameVisible or OnBecameInvisible to renderers whose visibility changed.</summary>
        internal static void CheckVisibility()
        {
            foreach (Renderer r in all.ToArray())
            {
                if (r.destroyed) continue;
                bool seen = r.enabled && r.gameObject.activeInHierarchy && Camera.all.Exists(c => c.Sees(r));
                if (seen == r.isVisible) continue;
                r.isVisible = seen;
                r.gameObject.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override Vector3 Extents { get { return sprite == null ? Vector3.zero : Vector3.Scale(transform.lossyScale, sprite.size) / 2; } }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true, interactable = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public int oneShots { get; private set; }
        /// <summary>
        /// No sound is played; each call only adds one to oneShots, where Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { oneShots++; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160;
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input as the start sets it between frames.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return touchList; } set { touchList = value ?? new Touch[0]; } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
        }
    }

    /// <summary>Preferences kept in a text file, one "key&lt;tab&gt;value" a line, so they last from one launch to the next.</summary>
    public static class PlayerPrefs
    {
        static string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "player.prefs");
        static Dictionary<string, string> values;

        public static string FilePath { get { return file; } set { file = value; values = null; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static int GetInt(string key, int defaultValue = 0) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }

        /// <summary>
        /// Values reach the file only when Save is called, unlike Unity, which also writes player
        /// prefs when the application quits.
        /// </summary>
        public static void Save()
        {
            if (values == null) return;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(file, lines);
        }
    }
}
