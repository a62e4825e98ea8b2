/*
 * Drops a booze prefab every five seconds at a random horizontal spot between two bounds, at this
 * spawner's height, until the round ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class booze_spawn : MonoBehaviour {
    public float leftBound;
    public float rightBound;
    public List<GameObject> boozeObjects;

    void Start()
    {
        StartCoroutine(Spawn());
    }

    IEnumerator Spawn()
    {
        // The flag is checked only once per loop, so a drop already waiting out its five seconds
        // still ends the loop quietly on the next check.
        while (!game.over)
        {
            // The integer overload excludes the upper bound, so only the first three entries,
            // indices 0 to 2, are ever picked.
            GameObject booze = boozeObjects[Random.Range(0, 3)];
            GameObject.Instantiate(
                booze,
                new Vector3(
                    Random.Range(leftBound, rightBound),
                    transform.position.y,
                    0),
                Quaternion.Euler(0, 0, 180));
                
            yield return new WaitForSeconds(5f);
        }
    }
}
