// Engine stand-in (UnityEngine): rendering, audio and 2D physics stand-ins (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite has fixed 1×1 bounds here; in Unity the bounds come from the sprite's
        /// texture rect and pixels per unit.
        /// </summary>
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }

    public static class GUI
    {
        /// <summary>
        /// Always false in this stub, so no click is ever reported, while Unity returns true on the
        /// frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.LiveObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = Color.black;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, whereas Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Played(clip); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored in this stub.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => Played(clip);
        // Reported to the start unless the listener is paused (then nothing would be heard).
        void Played(AudioClip c)
        {
            if (!AudioListener.pause) Engine.Say("sound " + (c != null ? c.name : gameObject.name));
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parentT) { var rb = t.GetComponent<Rigidbody2D>(); if (rb != null) return rb; } return null; }
        }
        internal virtual float WorldRadius => 0f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    // The physics step: bodies fall with gravity; two colliders that begin to overlap (one a trigger, one with a
    // Rigidbody2D, not the same body) call OnTriggerEnter2D on the scripts of both objects.
    static class PhysicsSim
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        internal static void Step(List<GameObject> live, float dt)
        {
            foreach (var rb in live.SelectMany(g => g.comps).OfType<Rigidbody2D>().ToList())
            {
                if (!rb.gameObject.Live) continue;
                rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var cols = live.SelectMany(g => g.comps).OfType<Collider2D>().Where(c => c.enabled && c.gameObject.Live).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if (ra == null && rbb == null || ra == rbb) continue;
                    float d = Vector2.Distance(a.transform.TransformPoint(a.offset), b.transform.TransformPoint(b.offset));
                    if (d < a.WorldRadius + b.WorldRadius) now.Add((a, b));
                }
            var entered = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (!a.gameObject.Live || !b.gameObject.Live || a.destroyed || b.destroyed) continue;
                foreach (var c in a.gameObject.comps.ToList()) Engine.Call(c, "OnTriggerEnter2D", b);
                foreach (var c in b.gameObject.comps.ToList()) Engine.Call(c, "OnTriggerEnter2D", a);
            }
        }
    }
}
