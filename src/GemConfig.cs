/*
 * Holds Inspector-assigned gem materials, a frame material and meshes; it has no logic.
 */
using UnityEngine;

public class GemConfig : MonoBehaviour
{
    public Material[] m_GemMats;
    public Mesh m_FrameMesh;
    public Mesh m_GemMesh;
    public Mesh m_GemSimpleMesh;
    public Mesh m_StoneMesh;
    public Material m_FrameMat;
}
