/*
 * Destroys this object when a collider named PieceCleaner or TileCleaner enters its trigger.
 */
using UnityEngine;

public class ThreatTileScript : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "PieceCleaner" || other.name == "TileCleaner")
        {
            Destroy(gameObject);
        }
    }
}
