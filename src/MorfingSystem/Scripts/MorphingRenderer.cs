/*
 * Blends a mesh between an original shape and per-layer negative or positive target shapes, also
 * in edit mode, and assigns the result to the object's MeshFilter. Awake sizes reusable vertex, UV
 * and triangle buffers from the original mesh and builds once. Update rebuilds only when the morph
 * amount, layer index, tiling or offset differs from the last applied values. A morphRange of -1
 * reaches the layer's negative mesh, +1 its positive mesh, and 0 the original.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MorfingSystem.Scripts
{
    [ExecuteInEditMode]
    public class MorphingRenderer : MonoBehaviour
    {
        /// <summary>
        /// Every layer mesh needs at least this many vertices, in matching order, since vertices
        /// are blended index by index.
        /// </summary>
        [SerializeField] private Mesh m_original;
        private MeshFilter m_meshFilter;
        private Mesh mesh;
        private Vector3[] vertices;
        private Vector2[] uv;
        private int[] triangles;

        public int animationLayerIndex;
        [Range(-1, 1)] public float morphRange;
        public Vector2 tiling = Vector2.one;
        public Vector2 offset = Vector2.zero;

        private float morphRangePrev;
        private Vector2 tilingPrev = Vector2.one;
        private Vector2 offsetPrev = Vector2.zero;
        private int animationLayerIndexPrev;
        public List<MorphingLayer> morfingLayers = new List<MorphingLayer>();

        private void Awake()
        {
            m_meshFilter = GetComponent<MeshFilter>();
            mesh = new Mesh();
            vertices = new Vector3[m_original.vertexCount];
            uv = new Vector2[m_original.vertexCount];
            triangles = new int[m_original.triangles.Length];
            UpdateMesh();
        }

        private void Update()
        {
            // Approximately skips rebuilds caused by tiny float differences; the Prev fields
            // change only after a rebuild.
            if (!Mathf.Approximately(morphRange, morphRangePrev) || animationLayerIndex != animationLayerIndexPrev ||
                tiling != tilingPrev || offset != offsetPrev)
            {
                UpdateMesh();
                morphRangePrev = morphRange;
                animationLayerIndexPrev = animationLayerIndex;
                tilingPrev = tiling;
                offsetPrev = offset;
            }
        }

        private void UpdateMesh()
        {
            // Clamping writes back to the public field, so a script-set value outside -1..1 is
            // corrected in place; the Range attribute limits only the inspector slider.
            morphRange = Mathf.Clamp(morphRange, -1, 1);
            if (Mathf.Approximately(morphRange, 0))
            {
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i] = m_original.vertices[i];
                }
            }
            else if (morphRange < 0)
            {
                for (int i = 0; i < vertices.Length; i++)
                {
                    // The Lerp weight is the absolute value; example: morphRange -0.25 places each
                    // vertex a quarter of the way from the original to morphNegative.
                    vertices[i] = Vector3.Lerp(
                        m_original.vertices[i],
                        morfingLayers[animationLayerIndex].morphNegative.vertices[i],
                        Mathf.Abs(morphRange));
                }
            }
            else if (morphRange > 0)
            {
                for (int i = 0; i < vertices.Length; i++)
                {
                    vertices[i] = Vector3.Lerp(
                        m_original.vertices[i],
                        morfingLayers[animationLayerIndex].morphPositive.vertices[i],
                        morphRange);
                }
            }

            for (int i = 0; i < uv.Length; i++)
            {
                // Example: tiling (2,1) and offset (0.5,0) map UV (0.25,0.5) to (1.0,0.5).
                uv[i] = m_original.uv[i] * tiling + offset;
            }

            for (int i = 0; i < triangles.Length; i++)
            {
                triangles[i] = m_original.triangles[i];
            }

            // Vertices go in before triangles, since Unity rejects triangle indices beyond the
            // mesh's current vertex count.
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.triangles = triangles;
            m_meshFilter.mesh = mesh;
            // Bounds are recomputed from the new vertices so that culling follows the morphed
            // shape.
            mesh.RecalculateBounds();
        }
    }
}
