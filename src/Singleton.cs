/*
 * Generic lazy singleton for components. The first access looks for an existing instance in the
 * scene and, if none is found, creates a persistent GameObject holding one. Later accesses return
 * the cached reference.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    [HideInInspector]
    public bool initialized;

    public void OnDestroy() {
    }

    public static T _
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed component, so a destroyed
            // instance is looked up again.
            if (Singleton<T>._instance == null)
            {
                Singleton<T>._instance = (T)FindObjectOfType(typeof(T));

                if (FindObjectsOfType(typeof(T)).Length > 1)
                {
                    // When several instances exist, the first one found is returned and nothing is
                    // created or logged.
                    return Singleton<T>._instance;
                }
                if (Singleton<T>._instance == null)
                {
                    GameObject newObj = new GameObject();
                    Singleton<T>._instance = newObj.AddComponent<T>();
                    newObj.name = "(singleton) " + typeof(T).ToString();

                    // Only instances created here are kept across scene loads; an instance found
                    // in the scene keeps its own lifetime.
                    DontDestroyOnLoad(newObj);
                }
                else
                {
                    Debug.Log("Singleton already created");
                }
            }
            return Singleton<T>._instance;
        }
        set
        {
            // Assigning replaces the cached instance directly, so later gets skip the scene
            // search.
            Singleton<T>._instance = value;
        }
    }
}
