/*
 * Lays ten cubes along x at 0, 3, …, 27 and swaps each cube's mesh and material for ones from the
 * GemConfig asset. The cubes cycle through frame, gem and stone.
 */
using UnityEngine;

public class MeshTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GemConfig gemConfig = Resources.Load<GemConfig>("Config/GemConfig");

        GameObject go = new GameObject();
        MeshFilter mf;
        MeshRenderer mr;
        Transform mt;

        int index = 0;
        for (int i = 0; i < 10; ++i)
        {
            go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            mf = go.GetComponent<MeshFilter>();
            mr = go.GetComponent<MeshRenderer>();

            // i % 3 chooses both the mesh and the material, so m_GemMats needs at least three
            // entries. Cube 4 gets index 1: the gem mesh and m_GemMats[1].
            index = i % 3;
            if (index == 0)
            {
                mf.mesh = gemConfig.m_FrameMesh;
            }
            else if (index == 1)
            {
                mf.mesh = gemConfig.m_GemMesh;
            }
            else
            {
                mf.mesh = gemConfig.m_StoneMesh;
            }
            mr.material = gemConfig.m_GemMats[index];

            mt = go.GetComponent<Transform>();
            mt.position = new Vector3(i * 3, 0, 0);
        }


	}
	

}
