using UnityEngine;

/// <summary>
/// Base of a scene object that exists once. Instance points at the object that woke first; before
/// its Awake (for example while Zenject injects the scene) it is looked up in the loaded scenes.
/// A second copy destroys itself, and Instance turns null once the object is destroyed.
/// It sits in the global namespace because callers name it in file-level `using static` lines.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
            }

            return m_instance;
        }
    }

    protected virtual void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this as T;
        }
        else if (m_instance != this)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
