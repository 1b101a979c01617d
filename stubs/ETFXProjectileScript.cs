// Stand-in for the projectile script of a third-party effects pack: it carries the player script
// and removes its ball a short time after it is fired.
using UnityEngine;

public class ETFXProjectileScript : MonoBehaviour
{
    public PlayerScript playerScript;

    void Start()
    {
        Destroy(gameObject, 2f);
    }
}
