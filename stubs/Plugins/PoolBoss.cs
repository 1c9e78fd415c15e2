// Stand-in for the PoolBoss pooling plug-in: spawns reuse despawned clones of the same prefab.
using System.Collections.Generic;
using UnityEngine;

public static class PoolBoss
{
    static readonly Dictionary<Transform, List<Transform>> idle = new Dictionary<Transform, List<Transform>>();
    static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

    /// <summary>A despawned clone of the prefab, active again at the pose outside any parent, or a new clone.</summary>
    public static Transform SpawnOutsidePool(Transform prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null) return null;
        if (idle.TryGetValue(prefab, out List<Transform> list))
        {
            list.RemoveAll(t => t == null);
            if (list.Count > 0)
            {
                Transform t = list[0];
                list.RemoveAt(0);
                t.parent = null;
                t.position = position;
                t.rotation = rotation;
                t.gameObject.SetActive(true);
                return t;
            }
        }
        Transform clone = Object.Instantiate(prefab, position, rotation);
        prefabOf[clone] = prefab;
        return clone;
    }

    /// <summary>Deactivates the clone and keeps it for reuse.</summary>
    public static void Despawn(Transform t)
    {
        if (t == null) return;
        t.gameObject.SetActive(false);
        if (!prefabOf.TryGetValue(t, out Transform prefab)) return;
        if (!idle.TryGetValue(prefab, out List<Transform> list)) idle[prefab] = list = new List<Transform>();
        if (!list.Contains(t)) list.Add(t);
    }
}
