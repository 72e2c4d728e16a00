using System.Collections.Generic;
using UnityEngine;


namespace Torletia
{
    /// <summary>
    /// Waves the ocean mesh from OceanCreator every frame and keeps the buoys on its surface.
    /// </summary>
    public class OceanWaver : MonoBehaviour
    {
        public float yPower;
        public Transform[] floatingObjects;
        private Mesh mesh;
        private Vector3[] flatVertices;
        private List<FloatingObject> floaters = new List<FloatingObject>();

        void Start()
        {
            mesh = OceanCreator.createOcean();
            GetComponent<MeshFilter>().mesh = mesh;
            // The mesh hands back its own array, which Update overwrites.
            flatVertices = (Vector3[])mesh.vertices.Clone();

            // Each buoy follows the vertices within one grid step of it.
            foreach (Transform t in floatingObjects)
            {
                FloatingObject floater = new FloatingObject();
                floater.t = t;
                Vector3 local = t.position - transform.position;
                for (int i = 0; i < flatVertices.Length; i++)
                {
                    if (Mathf.Abs(flatVertices[i].x - local.x) <= 1f && Mathf.Abs(flatVertices[i].z - local.z) <= 1f)
                    {
                        floater.vertices.Add(i);
                    }
                }
                floaters.Add(floater);
            }
        }

        void Update()
        {
            // The red channel holds one random value per grid point, shared by all its copies, so
            // the faces stay joined.
            Color[] colors = mesh.colors;
            Vector3[] vertices = new Vector3[flatVertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = flatVertices[i];
                vertices[i].y = Mathf.Sin(Time.time + colors[i].r * 2f * Mathf.PI) * yPower;
            }
            mesh.vertices = vertices;
            mesh.RecalculateNormals();

            foreach (FloatingObject floater in floaters)
            {
                float height = 0;
                foreach (int i in floater.vertices)
                {
                    height += vertices[i].y;
                }
                Vector3 position = floater.t.position;
                position.y = transform.position.y + height / floater.vertices.Count;
                floater.t.position = position;
            }
        }
    }
}
