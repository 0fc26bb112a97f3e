using UnityEngine;
public class FxBall : MonoBehaviour
{
    private ParticleSystem.MainModule mainModule;
    public float lifeTime;
    private float lifeTimer;
    public void Awake()
    {
        ParticleSystem particleSystem = transform.GetChild(0).GetComponent<ParticleSystem>();
        // MainModule is a struct that still refers to the system, so caching it lets Init recolour
        // it.
        mainModule = particleSystem.main;


    }

    public void Init(Color color)
    {
        // Without Init the timer stays zero and the object is destroyed on its first Update.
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
