// Stand-in for Unity's physics and rendering components (UnityEngine): plain box physics on a ground
// plane, layers from ProjectSettings, and renderers, cameras and lights that draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    /// <summary>A world box from its transform's position and lossy scale; rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal (Vector3 min, Vector3 max) Box()
        {
            Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(size, transform.lossyScale);
            var h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            return (c - h, c + h);
        }
    }

    public class Rigidbody : Component
    {
        internal Vector3 force;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public void AddForce(Vector3 f) => force += f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const float fixedDeltaTime = 0.02f;
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(int, int)> ignored;

        static IEnumerable<T> Active<T>() where T : Component =>
            EngineHost.comps.OfType<T>().Where(c => c.go.activeInHierarchy && !(c is Collider col && !col.enabled)).ToList();

        /// <summary>The layer collision matrix, from ProjectSettings/DynamicsManager.</summary>
        static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            ignored ??= ProjectSettings.Rows("DynamicsManager").Select(r => Pair(int.Parse(r[0]), int.Parse(r[1]))).ToHashSet();
            return ignored.Contains(Pair(layer1, layer2));
        }

        static (int, int) Pair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));

        internal static void Reset() { touching.Clear(); ignored = null; }

        /// <summary>
        /// Moves the bodies that are not kinematic, lands those whose layer meets layer 0 on the
        /// ground plane, or puts them back on it when partly sunk, then sends the trigger messages
        /// for trigger boxes overlapping other boxes.
        /// </summary>
        internal static void Step(float dt)
        {
            // Bodies meet only the ground plane at y = 0 here and no OnCollision messages are
            // sent; in Unity bodies also collide with one another's colliders and get those
            // messages.
            foreach (var rb in Active<Rigidbody>())
            {
                if (rb.isKinematic) { rb.force = Vector3.zero; continue; }
                var v = (rb.velocity + (gravity + rb.force / rb.mass) * dt) * (1 / (1 + rb.drag * dt));
                rb.force = Vector3.zero;
                var t = rb.transform;
                var box = rb.GetComponent<BoxCollider>();
                float bottom = box ? box.Box().min.y : t.position.y;
                t.position += v * dt;
                var (low, high) = box ? box.Box() : (t.position, t.position);
                if (low.y < 0 && (bottom >= -0.01f || high.y > 0) && !GetIgnoreLayerCollision(rb.go.layer, 0))
                {
                    t.position += new Vector3(0, -low.y, 0);
                    v = Vector3.zero;
                }
                rb.velocity = v;
            }
            var boxes = Active<BoxCollider>().Select(c => (c, box: c.Box())).ToList();
            var now2 = new HashSet<(Collider, Collider)>();
            // Any trigger box overlapping a box that is not a trigger gets messages here, with no
            // Rigidbody needed and none between two triggers; Unity sends them only when one of
            // the pair has a Rigidbody, and also between two triggers.
            foreach (var (trigger, a) in boxes.Where(b => b.c.isTrigger))
                foreach (var (other, b) in boxes)
                    if (!other.isTrigger && other.go != trigger.go && !GetIgnoreLayerCollision(trigger.go.layer, other.go.layer)
                        && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)
                        now2.Add((trigger, other));
            foreach (var pair in touching.Where(p => !now2.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2 && pair.Item1.go.activeInHierarchy && pair.Item2.go.activeInHierarchy) Tell(pair, "OnTriggerExit");
            foreach (var pair in now2) Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            touching = now2;
        }

        static void Tell((Collider trigger, Collider other) p, string message)
        {
            foreach (var c in p.trigger.go.components.ToArray()) EngineHost.Send(c, message, p.other);
            foreach (var c in p.other.go.components.ToArray()) EngineHost.Send(c, message, p.trigger);
        }

        /// <summary>Every box the ray enters within maxDistance (boxes holding the origin are skipped).</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Active<BoxCollider>())
            {
                var (min, max) = c.Box();
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z, dd = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                    if (Math.Abs(dd) < 1e-9f) { if (o < lo || o > hi) exit = -1; continue; }
                    float t1 = (lo - o) / dd, t2 = (hi - o) / dd;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0 && enter <= exit && enter <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = enter });
            }
            return hits.ToArray();
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            var row = ProjectSettings.Rows("TagManager").FirstOrDefault(r => r[1] == layerName);
            return row == null ? -1 : int.Parse(row[0]);
        }
    }

    /// <summary>Unity's project settings: ProjectSettings/NAME.txt beside the program, tab-separated rows.</summary>
    static class ProjectSettings
    {
        internal static IEnumerable<string[]> Rows(string name) =>
            File.ReadAllLines(Path.Combine(Resources.Root("ProjectSettings"), name + ".txt"))
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t'));
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;

        /// <summary>x and y from 0 to 1 across the screen, z the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * l.z, w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + l.x / (2 * w), 0.5f + l.y / (2 * h), l.z);
        }
    }

    public class Light : Behaviour { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any name gives a shader here, made on first use and reused after; Unity's Shader.Find
        /// gives null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name) => shaders.TryGetValue(name, out var s) ? s : shaders[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
    }

    /// <summary>Its materials are its own copies, as Renderer.materials gives them in Unity.</summary>
    public class MeshRenderer : Component
    {
        public Material[] materials { get; set; } = { new Material(Shader.Find("Mobile/Diffuse")) };
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        internal override void OnCloned() => materials = materials.Select(m => new Material(m)).ToArray();
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
