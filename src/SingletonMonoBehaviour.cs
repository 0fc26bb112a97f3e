using UnityEngine;

/// <summary>
/// Base of the persistent managers. The first instance becomes Instance; a later copy, such as the one
/// a reloaded scene brings back while the first lives on, destroys its own object.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance;

    protected virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
