/*
 * Shows a falling package whose parachute is tinted in Start; on its first collision it spawns an
 * explosion and the booze pickup at its position, then removes itself.
 */
using UnityEngine;

public class boozePackage : MonoBehaviour {

    public Color parachuteColor;
    public GameObject booze;
    public GameObject explosion;

	void Start () {
        if (transform.childCount > 0)
        {
            // The parachute is taken to be the first child of the first child, so this depends on
            // the prefab's hierarchy.
            Transform parachute = transform.GetChild(0).GetChild(0);
            parachute.renderer.material.color = parachuteColor;
        }
	}

    void OnCollisionEnter(Collision c)
    {
        // Both spawn at the package's final position before it is destroyed.
        GameObject.Instantiate(explosion, transform.position, Quaternion.identity);
        GameObject.Instantiate(booze, transform.position, Quaternion.identity);
        Object.Destroy(gameObject);
    }
}
