/*
 * Holds a center point, an optional direction, and right and left points. Width and HorizontalVec
 * are recomputed from Pos and Right on every read.
 */
using UnityEngine;

/// <summary>
/// buildsystemで使う情報を格納
/// </summary>
public class MeshInfo
{
    public Vector3 Pos { get; private set; }
    public Vector3 DirectVec { get; private set; }
    public Vector3 Right { get; private set; }
    public Vector3 Left { get; private set; }
    /// <summary>
    /// Measures only from Pos to Right. For example, with Pos at (2,0,0) and Right left at zero,
    /// Width is 2.
    /// </summary>
    public float Width => (Right - Pos).magnitude;

    /// <summary>
    /// Unity's normalized gives the zero vector when Right equals Pos.
    /// </summary>
    public Vector3 HorizontalVec => (Right - Pos).normalized;


    public MeshInfo()
    {
        Pos = Vector3.zero;
        DirectVec = Vector3.zero;
    }

    public MeshInfo(Vector3 pos)
    {
        Pos = pos;
        DirectVec = Vector3.zero;
    }

    public MeshInfo(Vector3 pos, Vector3 normalizedVec)
    {
        Pos = pos;
        DirectVec = normalizedVec;
    }

    public MeshInfo(Vector3 pos, Vector3 right, Vector3 left)
    {
        Pos = pos;
        Right = right;
        Left = left;
    }

    public void UpdateInfo(Vector3 center, Vector3 right, Vector3 left)
    {
        Pos = center;
        Right = right;
        Left = left;
    }

    public void SetMeshWidth(Vector3 right, Vector3 left)
    {
        Right = right;
        Left = left;
    }

    public void SetDirect(Vector3 direct)
    {
        DirectVec = direct;
    }
}
