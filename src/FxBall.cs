/*
 * Tints a child particle effect and destroys its object after lifeTime seconds.
 */
using UnityEngine;
public class FxBall : MonoBehaviour
{
    private ParticleSystem.MainModule mainModule;
    public float lifeTime;
    private float lifeTimer;
    public void Awake()
    {
        mainModule = transform.GetChild(0).GetComponent<ParticleSystem>().main;


    }

    /// <summary>
    /// Must run before the first Update; otherwise lifeTimer is still 0 and the object is destroyed
    /// at once.
    /// </summary>
    public void Init(Color color)
    {
        lifeTimer = lifeTime;
        mainModule.startColor = color;
    }

    public void Update()
    {
        lifeTimer -= Time.deltaTime;
        if (lifeTimer <= 0)
        {
            Destroy(gameObject);
        }
    }
}
