/*
 * Destroys its GameObject delayTime seconds after Awake, using Invoke.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delayTime;

    private void Awake()
    {
        Invoke(nameof(DestroySelf), delayTime);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
