using UnityEngine;

/// <summary>
/// Base of the AMPWF objects that one scene holds once. Instance is the live object of the loaded
/// scene; after a scene load destroyed it, the next access finds the new scene's one.
/// </summary>
public class AMPWFSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
