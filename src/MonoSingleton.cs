using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T m_Instance;
    /// <summary>
    /// The first instance is kept, also when Instance already found it before this Awake, and its
    /// root is marked persistent. A later duplicate destroys its own GameObject.
    /// </summary>
    protected virtual void Awake()
    {
        if (m_Instance == null || m_Instance == this)
        {
            m_Instance = this as T;
            DontDestroyChildOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // A scene instance is preferred. Only when none exists is a hidden object created,
                // which is neither saved nor shown in the hierarchy.
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    GameObject go = new GameObject()
                    {
                        hideFlags = HideFlags.HideAndDontSave
                    };
                    m_Instance = go.AddComponent(typeof(T)) as T;
                }
            }
            return m_Instance;
        }
    }

    public static void DontDestroyChildOnLoad(GameObject child)
    {
        Transform parent = child.transform;
        // DontDestroyOnLoad only works on root objects, so the topmost ancestor is marked.
        while (parent.parent != null)
        {
            parent = parent.parent;
        }
        DontDestroyOnLoad(parent.gameObject);
    }
}
