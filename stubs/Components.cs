// Stand-in for Unity's plain components and services (UnityEngine): meshes, materials, sprites,
// camera, animator, audio, saved preferences and the network state. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool own;

        // Each filter gets its own copy of a shared mesh on first use.
        public Mesh mesh
        {
            get
            {
                if (!own && sharedMesh != null)
                {
                    sharedMesh = sharedMesh.Copy();
                }
                own = true;
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                own = true;
            }
        }
    }

    // The getters hand back the stored arrays, not copies.
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];

        public Color32[] colors32
        {
            set => colors = Array.ConvertAll(value, c => (Color)c);
        }

        // Each vertex gets the mean of the normals of the faces it belongs to.
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]];
                Vector3 face = Vector3.Cross(vertices[triangles[i + 1]] - a, vertices[triangles[i + 2]] - a).normalized;
                sums[triangles[i]] += face;
                sums[triangles[i + 1]] += face;
                sums[triangles[i + 2]] += face;
            }
            normals = Array.ConvertAll(sums, n => n.normalized);
        }

        // Nothing is drawn, so the bounds are never read.
        public void RecalculateBounds()
        {
        }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(),
                uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(), colors = (Color[])colors.Clone(),
                triangles = (int[])triangles.Clone(),
            };
        }
    }

    // Keeps the bools; once enabled for clipLength of scaled time it sends clipEvent, once, to the
    // enabled behaviours of its object.
    public class Animator : Behaviour
    {
        public float clipLength;
        public string clipEvent;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        double played;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal void Advance(double scaled)
        {
            if (!live || clipEvent == null)
            {
                return;
            }
            played += scaled;
            if (played >= clipLength - 1e-6)
            {
                string message = clipEvent;
                clipEvent = null;
                Engine.SendTo(gameObject, message);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    // Kept in memory for the run of the program.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        // Reachable; a test may set NotReachable.
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
}
