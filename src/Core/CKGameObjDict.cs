using UnityEngine;

/// <summary>
/// The named GameObjects of a UI prefab, which UIComponentAttribute.InitComponents wires into a controller.
/// </summary>
public class CKGameObjDict : MonoBehaviour
{
    public string[] m_keys = new string[0];
    public GameObject[] m_values = new GameObject[0];

    public GameObject GetGameObject(string key)
    {
        for (int i = 0; i < m_keys.Length && i < m_values.Length; i++)
        {
            if (m_keys[i] == key)
            {
                return m_values[i];
            }
        }
        // a name the dictionary does not list: the prefab's object of that name
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (t.name == key)
            {
                return t.gameObject;
            }
        }
        return null;
    }
}
