using UnityEngine;

/*
 * The level selection screen; it holds the prefab that the leaderboard display is made from.
 */

public class LevelSelect : MonoBehaviour
{
    // assigned in the scene: prefab of the leaderboard display
    public GameObject steamLeaderboardDisplayPrefab;

    // the scene's level select
    public static LevelSelect Singleton
    {
        get { return FindObjectOfType(typeof(LevelSelect)) as LevelSelect; }
    }
}
