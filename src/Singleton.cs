/*
 * Base for singletons whose Instance is the last awakened component; a persistent one keeps the
 * first instance across scene loads and destroys later copies.
 */
using UnityEngine;

public class Singleton<TInstance> : MonoBehaviour where TInstance : Singleton<TInstance>
{
    public static TInstance Instance;
    public bool IsPersistant = false;

    public virtual void Awake()
    {
        if (IsPersistant)
        {
            if (!Instance)
            {
                Instance = this as TInstance;
            }
            else
            {
                Destroy(transform.gameObject);
            }

            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Instance = this as TInstance;
        }
    }
}
