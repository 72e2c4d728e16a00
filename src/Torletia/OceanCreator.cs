/*
 * Builds the ocean mesh. createPlaneMesh lays out a flat grid of vertices centred on the origin,
 * with UVs and a random red channel per vertex. createOcean then gives each triangle its own three
 * vertices so that each face is lit flat. The result is a plain Mesh, and nothing here moves its
 * vertices over time.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Torletia
{
    public class OceanCreator
    {
        private static Mesh createPlaneMesh(int widthSegments, int lengthSegments, float width, float length)
        {
            Mesh mesh = new Mesh();
            mesh.name = "OceanMesh";

            // With 60 segments per side there are 61 vertices per row, 3721 vertices in all and
            // 21600 triangle indices: two triangles of three indices per cell.
            int horizontalVertexCount = widthSegments + 1;
            int verticalVertexCount = lengthSegments + 1;
            int trianglesCount = widthSegments * lengthSegments * 6;
            int verticesCount = horizontalVertexCount * verticalVertexCount;

            Vector3[] vertices = new Vector3[verticesCount];
            Color[] colors = new Color[verticesCount];
            Vector2[] uvs = new Vector2[verticesCount];
            int[] triangles = new int[trianglesCount];

            int t = 0;

            float u = 1.0f / widthSegments;
            float v = 1.0f / lengthSegments;

            float horizontalSpacing = width / widthSegments;
            float verticalSpacing = length / lengthSegments;

            // vertices , colors , uvs
            for (float vertical = 0.0f; vertical < verticalVertexCount; vertical++)
            {
                for (float horizontal = 0.0f; horizontal < horizontalVertexCount; horizontal++)
                {
                    // Subtracting half the size centres the grid on the origin, so x runs from -30
                    // to 30 for a width of 60.
                    float x = horizontal * horizontalSpacing - width / 2.0f;
                    float z = vertical * verticalSpacing - length / 2.0f;
                    float y = 0.0f;

                    // The red channel holds a random value for each vertex, while green and blue
                    // stay 0.
                    colors[t] = new Color(Random.Range(0.0f, 1.0f), 0, 0);
                    vertices[t] = new Vector3(x, y, z);

                    uvs[t++] = new Vector2(horizontal * u, vertical * v);
                }
            }

            // trianglers
            t = 0;
            for (int vertical = 0; vertical < lengthSegments; vertical++)
            {
                for (int horizontal = 0; horizontal < widthSegments; horizontal++)
                {
                    // Each cell, spanning corners (vertical, horizontal) to (vertical+1,
                    // horizontal+1), becomes two triangles. The slot order inside each triple sets
                    // the winding, which decides which side faces out.
                    triangles[t + 2] = vertical * horizontalVertexCount + horizontal;
                    triangles[t + 0] = (vertical + 1) * horizontalVertexCount + horizontal;
                    triangles[t + 1] = vertical * horizontalVertexCount + horizontal + 1;

                    triangles[t + 5] = (vertical + 1) * horizontalVertexCount + horizontal;
                    triangles[t + 3] = (vertical + 1) * horizontalVertexCount + horizontal + 1;
                    triangles[t + 4] = vertical * horizontalVertexCount + horizontal + 1;
                    t += 6;
                }
            }

            mesh.vertices = vertices;
            mesh.uv = uvs;
            mesh.colors = colors;
            mesh.triangles = triangles;
            mesh.RecalculateNormals();

            return mesh;
        }

        public static Mesh createOcean()
        {
            // Cria o plano
            Mesh mesh = createPlaneMesh(60, 60, 60f, 60f); // do not make big segments

            // Cria array temporários para manipular triangulos de forma independente
            Vector3[] vertices = new Vector3[mesh.triangles.Length];
            // One entry per triangle index, 21600 for the default grid, in place of the 3721
            // shared vertices.
            Color[] colors = new Color[mesh.triangles.Length];
            Vector2[] uvs = new Vector2[vertices.Length];

            // Cria uma lista de vetores de normais (calculadas após as transformações dos vértices)
            Vector3[] normals = new Vector3[vertices.Length];
            int[] triangles = new int[mesh.triangles.Length];


            // Copia todos as informações do mesh para as estruturas temporárias
            for (int i = 0; i < mesh.triangles.Length; i++)
            {
                // Corner i copies the data of the grid vertex it referenced, and triangle index i
                // simply points at it, so neighbouring faces no longer share vertices. Corners
                // copied from the same grid point still carry the same red value.
                vertices[i] = mesh.vertices[mesh.triangles[i]];
                uvs[i] = mesh.uv[mesh.triangles[i]];
                colors[i] = mesh.colors[mesh.triangles[i]];
                normals[i] = mesh.normals[mesh.triangles[i]];
                triangles[i] = i;
            }
            mesh.vertices = vertices;
            mesh.colors = colors;
            mesh.normals = normals;
            mesh.triangles = triangles;
            mesh.uv = uvs;
            mesh.uv2 = uvs;
            mesh.RecalculateBounds();
            // With no shared vertices, each recalculated normal is the face's own normal, which
            // gives faceted shading; it replaces the normals copied above.
            mesh.RecalculateNormals();

            return mesh;
        }
    }

    class FloatingObject
    {
        public Transform t;
        public List<int> vertices;

        /// <summary>
        /// Starts with an empty vertex list so that callers can add indices directly.
        /// </summary>
        public FloatingObject()
        {
            vertices = new List<int>();
        }
    }
}
