/*
 * Gives a MonoBehaviour type a static Instance that finds the scene's object of type T on first
 * read and caches it. It logs an error when no such object exists.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : UnityEngine.MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T) FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    Debug.LogError("An instance of " + typeof(T) +
                            " is needed in the scene, but there is none.");
                }
            }

            // Returns null when nothing was found, and the scene is searched again on the next
            // read.
            return instance;
        }
    }
}
