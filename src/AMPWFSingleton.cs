using UnityEngine;

/// <summary>
/// Instance is the live object of the loaded scene (found again after a scene load).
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
