using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for GameObjects and scripts used all over the game.
/// </summary>
public static class MonoUtil
{
    /// <summary>
    /// Instantiates a prefab under a parent, named, at a local position, with the prefab's local scale.
    /// </summary>
    public static Transform CreatePrefab(this GameObject prefab, string name, Transform parent = null)
    {
        return CreatePrefab(prefab, name, parent, prefab == null ? Vector3.zero : prefab.transform.localPosition);
    }

    public static Transform CreatePrefab(this GameObject prefab, string name, Transform parent, Vector3 localPos)
    {
        if (prefab == null)
        {
            Debug.LogWarning("CreatePrefab: no prefab for " + name);
            return null;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.name = name;
        Transform trans = go.transform;
        trans.parent = parent;
        trans.localPosition = localPos;
        trans.localRotation = prefab.transform.localRotation;
        trans.localScale = prefab.transform.localScale;
        if (parent != null)
        {
            go.layer = parent.gameObject.layer;
        }
        return trans;
    }

    /// <summary>
    /// A new GameObject carrying the script.
    /// </summary>
    public static T CreateBehaviour<T>(string name, Transform parent = null) where T : MonoBehaviour
    {
        return CreateBehaviour(typeof(T), name, parent) as T;
    }

    public static MonoBehaviour CreateBehaviour(Type type, string name = null, Transform parent = null)
    {
        GameObject go = new GameObject(string.IsNullOrEmpty(name) ? type.Name : name);
        go.transform.parent = parent;
        return go.AddComponent(type) as MonoBehaviour;
    }

    /// <summary>
    /// Makes parent hold exactly count children: extra ones are destroyed, missing ones are copies of the
    /// prototype (or of the last child when there is no prototype).
    /// </summary>
    public static void SetChildCount(this Transform parent, UnityEngine.Object prototype = null, int count = 0)
    {
        while (parent.childCount > count)
        {
            UnityEngine.Object.DestroyImmediate(parent.GetChild(parent.childCount - 1).gameObject);
        }
        GameObject source = prototype is Component ? ((Component)prototype).gameObject : prototype as GameObject;
        while (parent.childCount < count)
        {
            GameObject from = source != null ? source : (parent.childCount > 0 ? parent.GetChild(parent.childCount - 1).gameObject : null);
            if (from == null)
            {
                Debug.LogWarning("SetChildCount: nothing to copy under " + parent.name);
                return;
            }
            GameObject go = UnityEngine.Object.Instantiate(from) as GameObject;
            go.name = from.name;
            Transform trans = go.transform;
            trans.parent = parent;
            trans.localPosition = from.transform.localPosition;
            trans.localRotation = from.transform.localRotation;
            trans.localScale = from.transform.localScale;
            go.layer = parent.gameObject.layer;
        }
    }

    /// <summary>
    /// The components of the direct children of parent.
    /// </summary>
    public static T[] GetComponentsInImmediateChildren<T>(this Transform parent, bool includeInactive) where T : Component
    {
        List<T> list = new List<T>();
        foreach (Transform child in parent)
        {
            if (!includeInactive && !child.gameObject.activeSelf)
            {
                continue;
            }
            T comp = child.GetComponent<T>();
            if (comp != null)
            {
                list.Add(comp);
            }
        }
        return list.ToArray();
    }

    public static T[] GetComponentsInImmediateChildren<T>(this GameObject parent, bool includeInactive) where T : Component
    {
        return GetComponentsInImmediateChildren<T>(parent.transform, includeInactive);
    }

    /// <summary>
    /// The vectors as one flat array x, y, z, x, y, z...
    /// </summary>
    public static float[] Vector3ToArray(this Vector3[] vectors)
    {
        float[] values = new float[vectors.Length * 3];
        for (int i = 0; i < vectors.Length; i++)
        {
            values[i * 3] = vectors[i].x;
            values[i * 3 + 1] = vectors[i].y;
            values[i * 3 + 2] = vectors[i].z;
        }
        return values;
    }

    public static float[] Vector3ToArray(Vector3 first, params Vector3[] rest)
    {
        Vector3[] vectors = new Vector3[rest.Length + 1];
        vectors[0] = first;
        rest.CopyTo(vectors, 1);
        return Vector3ToArray(vectors);
    }

    /// <summary>
    /// A flat array x, y, z, x, y, z... back to vectors; null for null.
    /// </summary>
    public static Vector3[] ArrayToVector3(this float[] values)
    {
        if (values == null)
        {
            return null;
        }
        Vector3[] vectors = new Vector3[values.Length / 3];
        for (int i = 0; i < vectors.Length; i++)
        {
            vectors[i] = new Vector3(values[i * 3], values[i * 3 + 1], values[i * 3 + 2]);
        }
        return vectors;
    }

    public static void Vibrate()
    {
        Handheld.Vibrate();
    }
}
