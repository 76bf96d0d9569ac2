/*
 * Creates one shared T through its parameterless constructor the first time Instance is read.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }

            return instance;
        }
    }
}
