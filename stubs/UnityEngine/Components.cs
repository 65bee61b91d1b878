// Stand-in for Unity's 2D physics, rendering and audio components (Collider2D, BoxCollider2D,
// PolygonCollider2D, Rigidbody2D, Collision2D, Renderer, SpriteRenderer, Sprite, CanvasGroup,
// AudioSource, AudioClip, Audio.AudioMixer). Physics is not simulated: colliders have bounds that follow
// the transform, rigidbodies record forces and sleep; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset { get; set; }

        public abstract Bounds bounds { get; }

        /// <summary>
        /// Tests the axis-aligned bounds, which ignore rotation, whereas Unity tests the collider's
        /// real, rotated shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        protected Vector3 ToWorld(Vector2 local)
        {
            return transform.position + Vector3.Scale(transform.lossyScale, local + offset);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(ToWorld(new Vector2(0, 0)), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        public override Bounds bounds
        {
            get
            {
                List<Vector3> world = points.Select(p => ToWorld(p)).ToList();
                var min = new Vector3(world.Min(p => p.x), world.Min(p => p.y), transform.position.z);
                var max = new Vector3(world.Max(p => p.x), world.Max(p => p.y), transform.position.z);
                return new Bounds((min + max) / 2, max - min);
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            List<Vector3> world = points.Select(p => ToWorld(p)).ToList();
            bool inside = false;
            for (int i = 0, j = world.Count - 1; i < world.Count; j = i++)
                if ((world[i].y > point.y) != (world[j].y > point.y) &&
                    point.x < (world[j].x - world[i].x) * (point.y - world[i].y) / (world[j].y - world[i].y) + world[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public class Rigidbody2D : Component
    {
        [NonSerialized] internal Vector2 RecordedForce;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // The mode is ignored and nothing moves, whereas in Unity Force and Impulse give
            // different motion.
            RecordedForce += force;
        }

        public bool IsAwake()
        {
            // Always false, even after AddForce, which wakes a Unity body.
            return false;
        }
    }

    /// <summary>What the physics engine would pass to OnCollisionEnter2D; built by whoever simulates the contact.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider2D collider { get; }
        public Vector2 relativeVelocity { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A blank sprite of 100 x 100 pixels at 100 pixels per unit.</summary>
    public class Sprite : Object
    {
        public Rect textureRect => new Rect(0, 0, 100, 100);
        public float pixelsPerUnit => 100;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing: isPlaying holds from Play until Stop or until the clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private double _startedAt = double.NaN;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        /// <summary>
        /// Pitch does not shorten play here, as a higher pitch does in Unity.
        /// </summary>
        public bool isPlaying => clip != null && Time.Unscaled - _startedAt < clip.length;

        public void Play()
        {
            _startedAt = Time.Unscaled;
        }

        public void Stop()
        {
            _startedAt = double.NaN;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool GetFloat(string name, out float value)
        {
            return _parameters.TryGetValue(name, out value);
        }

        public bool SetFloat(string name, float value)
        {
            // Takes any name and returns true, whereas Unity returns false for a name that is not
            // an exposed parameter.
            _parameters[name] = value;
            return true;
        }
    }
}
