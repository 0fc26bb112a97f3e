using UnityEngine;

/// <summary>
/// A ball in play, on each object tagged "Ball".
/// </summary>
public class Ball : MonoBehaviour
{
    public void PrepareToDestroy()
    {
        // Hands the ball over to the Destroyer: with its collider off, no trigger takes it again.
        GetComponent<Collider2D>().enabled = false;
    }
}
