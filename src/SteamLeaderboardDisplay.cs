using UnityEngine;
using System.Collections;

/*
 * The leaderboard display: writes the downloaded entries to its TextMesh.
 */

public class SteamLeaderboardDisplay : MonoBehaviour
{
    // the display in the scene, set as soon as the prefab is instantiated
    public static SteamLeaderboardDisplay instance;

    // whether the display is shown
    public bool visible;

    // pointer to graphical text object
    private TextMesh tm;

    void Awake()
    {
        instance = this;
        tm = GetComponent<TextMesh>();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public IEnumerator Show()
    {
        gameObject.SetActiveRecursively(true);
        visible = true;
        yield break;
    }

    public IEnumerator Hide()
    {
        visible = false;
        gameObject.SetActiveRecursively(false);
        yield break;
    }

    // one entry a line, as downloaded for the range
    public void DisplayScores(int startRange, int endRange, string[] entries)
    {
        tm.text = string.Join("\n", entries);
    }
}
