/*
 * Builds a triangle fan mesh along a path of points. SetFirstPoint seeds two vertices with their
 * uvs and a fresh Mesh, and each later CreateMesh call adds one vertex and one triangle fanned
 * from vertex 0. isClockwise decides both which edge supplies the vertex and the winding. The uv
 * v-coordinate grows with the distance travelled along the path.
 */
namespace Dralavel {
    using UnityEngine;

    public class FanMaker : MeshMaker {
        protected override void CreateMesh(MeshInfo info) {
            // Needs at least two stored points; the last segment's length divided by uScrollSpeed
            // advances the v-coordinate, e.g. a 6 unit segment at speed 3 adds 2.
            Vector3 before = points[points.Count - 2];
            Vector3 after = points[points.Count - 1];

            if (isClockwise) {
                vertices.Add(info.Left);
            }
            else {
                vertices.Add(info.Right);
            }

            if (offset % 2 == 1) {
                uvs.Add(new Vector2(0f, xoffset));
                xoffset += (after - before).magnitude / uScrollSpeed;
            }
            else {
                uvs.Add(new Vector2(0f, xoffset));
                xoffset += (after - before).magnitude / uScrollSpeed;
            }

            // Triangles fan out from vertex 0 through offset and offset + 1; swapping the last two
            // indices reverses the winding.
            if (isClockwise) {
                centerTris.Add(0);
                centerTris.Add(offset);
                centerTris.Add(offset + 1);
            }
            else {
                centerTris.Add(0);
                centerTris.Add(offset + 1);
                centerTris.Add(offset);
            }
            offset++;
        }

        protected override void SetFirstPoint(MeshInfo info) {
            points.Add(info.Pos);
            if (isClockwise) {
                vertices.Add(info.Right);
                vertices.Add(info.Left);
            }
            else {
                vertices.Add(info.Left);
                vertices.Add(info.Right);
            }

            uvs.Add(new Vector2(1f, 0f));
            uvs.Add(new Vector2(0f, 0f));

            mesh = new Mesh();
        }
    }
}
