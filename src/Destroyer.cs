/*
 * Pulls each ball that enters its trigger toward this object while shrinking it, then destroys the
 * ball once it is nearly gone.
 */
using System.Collections.Generic;
using UnityEngine;
public class Destroyer : MonoBehaviour
{
    List<GameObject> items = new List<GameObject>();

    void Update()
    {
        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                {
                    // Each frame closes 10% of the remaining gap: a scale of 1 drops below the
                    // 0.01 cutoff after about 44 frames (0.9^44 ≈ 0.0097).
                    items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, Vector3.zero, 0.1f);
                    items[i].transform.position = Vector3.Lerp(items[i].transform.position, transform.position, 0.1f);

                    if (items[i].transform.localScale.x <= 0.01f)
                    {
                        var tmp = items[i];
                        items.Remove(items[i]);
                        Destroy(tmp);
                    }
                }
               
                
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Ball")
        {
            items.Add(collision.gameObject);
            // Colliders tagged "Ball" must also carry a Ball component, or GetComponent returns
            // null here.
            collision.GetComponent<Ball>().PrepareToDestroy();
        }
    }
}
