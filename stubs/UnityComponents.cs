// Stand-in for the Unity engine's built-in components and assets: ParticleSystem, Animator, AudioSource,
// AudioClip, Sprite, Collider with Physics.Raycast. Nothing is drawn or played: particles and animation
// clips are the renderer's and the host's; colliders are boxes of the object's scale around its position.
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;
        public Color startColor = Color.white;
        bool emitting = true;

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds, as the imported sound has it.</summary>
        public float length;
    }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float startTime;
        /// <summary>There is no audio device: a started clip counts as playing for its length, or on while it loops.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);
        public void Play() { playing = true; startTime = Time.time; }
    }

    public class Collider : Behaviour
    {
        internal Vector3 Extents()
        {
            Vector3 s = transform.lossyScale * 0.5f;
            return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position, a = Extents(), b = other.Extents();
            return Mathf.Abs(d.x) <= a.x + b.x && Mathf.Abs(d.y) <= a.y + b.y && Mathf.Abs(d.z) <= a.z + b.z;
        }

        /// <summary>Distance along the ray to where it enters this box, or -1; a ray from inside misses.</summary>
        internal float Enter(Vector3 origin, Vector3 dir)
        {
            Vector3 c = transform.position, e = Extents();
            float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z }, d = { dir.x, dir.y, dir.z }, ext = { e.x, e.y, e.z };
            if (Enumerable.Range(0, 3).All(i => System.Math.Abs(o[i]) <= ext[i])) return -1;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0) { if (System.Math.Abs(o[i]) > ext[i]) return -1; continue; }
                float t1 = (-ext[i] - o[i]) / d[i], t2 = (ext[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Host.Colliders())
            {
                float t = c.Enter(origin, dir);
                if (t >= 0 && t < best) { best = t; hitInfo = new RaycastHit { collider = c, point = origin + dir * t }; }
            }
            return hitInfo.collider != null;
        }
    }
}
