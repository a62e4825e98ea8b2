/*
 * Tracks the round in static state: each player takes a number on start, which also counts it as
 * alive, and each death lowers that count. When one player remains the round is over and the
 * scene's game instance shows the restart prompt; pressing Restart resets the statics and reloads
 * the first scene.
 */
using UnityEngine;

public class game : MonoBehaviour {

    // static vars and methods

    public static bool over = false;

    /// <summary>
    /// Counts players still alive, and doubles as the next number to hand out while players are
    /// starting.
    /// </summary>
    private static int playerNumber;

    public static int GetPlayerNumber()
    {
        playerNumber++;
        return playerNumber;
    }

    public static void CountDeath()
    {
        playerNumber--;

        // With three players, the second death lowers the count from 2 to 1 and ends the round.
        if (playerNumber == 1)
        {
            Debug.Log("Winner!");
            over = true;

            if (instance != null)
            {
                instance.show();
            }
        }
    }

        
    // non-static section

    private static game instance;

    void Start()
    {
        instance = this;
    }

    void show()
    {
        TextMesh text = gameObject.GetComponent<TextMesh>();
        text.text = "Press R to Restart";
    }

    void Update () {
        if (over && Input.GetButtonUp("Restart"))
        {
            // Statics outlive a scene load, so they must be reset here or the reloaded players
            // would get numbers 4, 5 and so on.
            playerNumber = 0;
            over = false;
            Application.LoadLevel(0);
        }
    }
}
