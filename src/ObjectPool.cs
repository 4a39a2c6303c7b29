using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out objects loaded from Resources by path and name, and keeps the returned ones for reuse.
/// </summary>
public class ObjectPool : MonoSingleton<ObjectPool>
{
    private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();
    private Dictionary<GameObject, string> spawned = new Dictionary<GameObject, string>();

    public GameObject Spawn(string name, string path, Transform parent = null)
    {
        string key = path + name;
        GameObject go;
        List<GameObject> list;
        if (pool.TryGetValue(key, out list) && list.Count > 0)
        {
            go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        else
        {
            go = Instantiate(Resources.Load<GameObject>(key));
        }
        spawned[go] = key;
        go.transform.parent = parent;
        go.SetActive(true);
        foreach (IReusable item in go.GetComponents<IReusable>())
        {
            item.OnSpawn();
        }
        return go;
    }

    /// <summary>
    /// An object that is already back in the pool is left alone, so it is never kept twice.
    /// </summary>
    public void Unspawn(GameObject go)
    {
        string key;
        if (!spawned.TryGetValue(go, out key))
        {
            return;
        }
        spawned.Remove(go);
        foreach (IReusable item in go.GetComponents<IReusable>())
        {
            item.OnUnspawn();
        }
        go.SetActive(false);
        if (!pool.ContainsKey(key))
        {
            pool.Add(key, new List<GameObject>());
        }
        pool[key].Add(go);
    }

    public void UnspawnAll()
    {
        foreach (GameObject go in new List<GameObject>(spawned.Keys))
        {
            Unspawn(go);
        }
    }
}
