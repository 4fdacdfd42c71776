/*
 * Turns a list of cross sections into one mesh. MakeMesh clears the shared buffers, and
 * SetFirstPoint adds the first vertex pair and a new Mesh. CreateMesh then appends each later pair
 * with the two triangles that join it to the pair before. Subclasses can override both steps,
 * which share points, vertices, uvs and centerTris. UpdateDirect must be called before MakeMesh
 * for its pair order to apply.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Builds a strip mesh from a list of MeshInfo cross sections, each adding its Right and Left
    /// points. Pooled; released with gameObject.SetActive(false).
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class MeshMaker : MonoBehaviour
    {
        [SerializeField]
        protected float uScrollSpeed = 1f;

        protected List<Vector3> points = new List<Vector3>();
        protected List<Vector3> vertices = new List<Vector3>();
        protected List<Vector2> uvs = new List<Vector2>();
        protected List<int> centerTris = new List<int>();
        protected bool isClockwise;
        protected int offset;
        protected float xoffset;
        protected Mesh mesh;

        /// <summary>
        /// Chooses whether Right or Left goes first in each pair, which decides the winding of
        /// every triangle built from fixed index offsets.
        /// </summary>
        public void UpdateDirect(bool isClockwise)
        {
            this.isClockwise = isClockwise;
        }

        /// <summary>
        /// Vertices stay local to this object and are raised by yOffset; isReverse flips every
        /// triangle.
        /// </summary>
        public void MakeMesh(List<MeshInfo> infoList, Material mat, bool isReverse = false, float yOffset = 0f)
        {
            points.Clear();
            vertices.Clear();
            uvs.Clear();
            centerTris.Clear();
            offset = 1;
            xoffset = 0f;

            // infoList needs at least one section or this index throws; a single section gives one
            // pair and no triangles.
            SetFirstPoint(infoList[0]);
            for (int i = 1; i < infoList.Count; i++)
            {
                // The centre point is added before CreateMesh, which measures the step from the
                // previous centre.
                points.Add(infoList[i].Pos);
                CreateMesh(infoList[i]);
            }

            for (int i = 0; i < vertices.Count; i++) vertices[i] += Vector3.up * yOffset;

            if (isReverse)
            {
                // Swapping the second and third index of each triangle reverses its winding.
                for (int i = 0; i + 2 < centerTris.Count; i += 3)
                {
                    int tmp = centerTris[i + 1];
                    centerTris[i + 1] = centerTris[i + 2];
                    centerTris[i + 2] = tmp;
                }
            }

            mesh.vertices = vertices.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = centerTris.ToArray();
            mesh.RecalculateNormals();

            GetComponent<MeshFilter>().sharedMesh = mesh;
            GetComponent<MeshRenderer>().sharedMaterial = mat;
        }

        protected virtual void SetFirstPoint(MeshInfo info)
        {
            points.Add(info.Pos);
            AddPair(info);
            mesh = new Mesh();
        }

        /// <summary>
        /// Adds the section's pair and two triangles back to the previous pair; v grows by the
        /// centre distance over uScrollSpeed.
        /// </summary>
        protected virtual void CreateMesh(MeshInfo info)
        {
            // With centres 3 apart and uScrollSpeed 1.5, v rises by 2 for this pair.
            xoffset += (points[points.Count - 1] - points[points.Count - 2]).magnitude / uScrollSpeed;
            AddPair(info);

            // The new pair is the last two vertices and the previous pair the two before it; on
            // the second section prev is 0, giving triangles 0,1,2 and 1,3,2.
            int prev = vertices.Count - 4;
            centerTris.Add(prev);
            centerTris.Add(prev + 1);
            centerTris.Add(prev + 2);
            centerTris.Add(prev + 1);
            centerTris.Add(prev + 3);
            centerTris.Add(prev + 2);
            offset++;
        }

        private void AddPair(MeshInfo info)
        {
            if (isClockwise)
            {
                vertices.Add(info.Right);
                vertices.Add(info.Left);
            }
            else
            {
                vertices.Add(info.Left);
                vertices.Add(info.Right);
            }
            // u is 1 on the first vertex added, so it lands on Right when clockwise and on Left
            // otherwise.
            uvs.Add(new Vector2(1f, xoffset));
            uvs.Add(new Vector2(0f, xoffset));
        }
    }
}
