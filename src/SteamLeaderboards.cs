/*
 * Keeps one leaderboard component alive across scenes and drives score reporting and paged
 * leaderboard display through SteamLinkHook. When a leaderboard's ID is still 0, ReportScore
 * queues the score in scoresToReport and ShowLeaderboard sets waitingToShowLeaderboard, and each
 * then calls FindOrCreateLeaderboard. The LeaderboardFound callback posts the matching queued
 * scores and calls ShowLeaderboard again. Downloaded entries arrive in
 * LeaderboardEntriesDownloaded, which hands them to SteamLeaderboardDisplay along with the current
 * startRange and endRange. The queue and both callback subscriptions are created in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain holder for a single 64-bit Steam user ID.
/// </summary>
public class SteamGamer
{

    public ulong SteamID;

}

public class SteamLeaderboards : MonoBehaviour
{

    #region Class Variables

    private const string communityGameName = "SnuggleTruck";
    private const string achievementURLBase = @"http://steamcommunity.com/profiles/{0}/stats/{1}/"; //add steamID and communityGameName

    /// <summary>
    /// Name of the board last passed to ShowLeaderboard; the paging methods download from it, and
    /// empty means no board has been requested.
    /// </summary>
    private string leaderboardToShow = string.Empty;
    /// <summary>
    /// True only while ShowLeaderboard is waiting for the find-or-create callback before it can
    /// download entries.
    /// </summary>
    private bool waitingToShowLeaderboard = false;

    /// <summary>
    /// Scores whose leaderboard had no ID yet; each one is posted and removed when LeaderboardFound
    /// reports a board with the same name.
    /// </summary>
    private List<ScoreReport> scoresToReport;

    /// <summary>
    /// Zero-based index of the first entry on the current page; it moves in steps of 10 together
    /// with endRange.
    /// </summary>
    private int startRange;
    private int endRange = 10; //how many additional entries to download

    private static SteamLeaderboards singleton; //static class member that lets us check singleton

    #endregion

    #region Properties

    /// <summary>
    /// Lazily resolves the instance, first by searching the scene and then by creating a new
    /// GameObject with this component, so callers never get null.
    /// </summary>
    public static SteamLeaderboards Singleton
    {
        get
        {
            if (singleton == null)
            {
                singleton = FindObjectOfType(typeof(SteamLeaderboards)) as SteamLeaderboards;

                if (singleton == null)
                {

                    GameObject go = new GameObject("SteamLeaderboards");

                    singleton = go.AddComponent<SteamLeaderboards>();

                    return singleton;

                }

                return singleton;

            }

            return singleton;
        }
    }

    #endregion

    #region Support Classes and Structs

    private class ScoreReport
    {
        public int score;
        public string leaderboardName;

        public ScoreReport(int score, string leaderboardName)
        {
            this.score = score;
            this.leaderboardName = leaderboardName;
        }
    }

    #endregion

    #region Unity Methods

    void Awake()
    {

        // The first instance stays across scene loads, and any later copy destroys itself and
        // returns before subscribing, so the callbacks are registered only once.
        if (singleton == null)
        {
            
            singleton = this;

            DontDestroyOnLoad(this.gameObject);

        }
        else if (singleton != this)
        {

            Destroy(this.gameObject);

            return;

        }

        scoresToReport = new List<ScoreReport>();

        SteamLinkHook.Instance.FindOrCreateLeaderboardEvent += new SteamLinkHook.FindOrCreateLeaderboardDelegate(LeaderboardFound);
        SteamLinkHook.Instance.DownloadLeaderboardEntriesEvent +=new SteamLinkHook.DownloadLeaderboardEntriesDelegate(LeaderboardEntriesDownloaded);

    }

    void OnDestroy()
    {

        // Clearing the static field lets the Singleton property find or create a replacement
        // later.
        if (singleton == this)
        {

            singleton = null;

        }

        if (SteamLinkHook.instance != null)
        {
            SteamLinkHook.instance.FindOrCreateLeaderboardEvent -= LeaderboardFound;
        }

    }

    #endregion

    #region Event Methods

    /// <summary>
    /// Runs when a find-or-create request completes, whether it was started by ShowLeaderboard or
    /// by ReportScore.
    /// </summary>
    private void LeaderboardFound(string foundLeaderboardName, bool success)
    {
        //Called when find or create leaderboard return

        if (!success)
        {

            Debug.Log("Leaderboard " + foundLeaderboardName + " was not found succesfully.");

            // A failure shows the error only if a display request is pending and the progress
            // dialog is open; queued scores for the board stay in the list.
            if ((GUIDialogs.Singleton.ShowProgressDialog == true) && (leaderboardToShow != string.Empty) && (waitingToShowLeaderboard == true))
            {

                GUIDialogs.Singleton.ShowProgressDialog = false;
                GUIDialogs.Singleton.EnableModalDialog("Error", "Could not bring up leaderboard.\nPlease try again soon.");

            }

            return;
        }
        else
        {
            Debug.Log("Leaderboard found with id: " + SteamLinkHook.Instance.GetLeaderboardID(foundLeaderboardName));
        }

        // A pending display whose name matches calls ShowLeaderboard again, which downloads
        // entries if the hook now reports a nonzero ID.
        if ((leaderboardToShow != string.Empty) && (waitingToShowLeaderboard == true))
        {

            if (foundLeaderboardName != string.Empty)
            {

                if (leaderboardToShow == foundLeaderboardName)
                {

                    ShowLeaderboard(leaderboardToShow);

                    waitingToShowLeaderboard = false;

                }
                else
                {

                    Debug.LogError("Found leaderboard name does not match name of the leaderboard waiting to be shown");

                    GUIDialogs.Singleton.ShowProgressDialog = false;
                    GUIDialogs.Singleton.EnableModalDialog("Error", "Could not bring up leaderboard.\nPlease try again soon.");

                }
            }
            else
            {

                Debug.LogError("LeaderboardFound with empty found leaderboard name");

                GUIDialogs.Singleton.ShowProgressDialog = false;
                GUIDialogs.Singleton.EnableModalDialog("Error", "Could not bring up leaderboard.\nPlease try again soon.");

            }
        }

        //Iterate report and post score if ready
        for (int i = scoresToReport.Count - 1; i >= 0; --i)
        {

            // Walking the list from the end means Remove never shifts an entry that is still
            // unvisited, so every queued score for this name is posted, duplicates included.
            ScoreReport scoreReport = scoresToReport[i];

            if (scoreReport.leaderboardName == foundLeaderboardName)
            {

                SteamLinkHook.Instance.SetLeaderboardScore(scoreReport.leaderboardName, scoreReport.score);

                scoresToReport.Remove(scoreReport);

            }

        }

    }

    /// <summary>
    /// Closes the progress dialog first, then creates the display from the LevelSelect prefab if
    /// none exists before reading SteamLeaderboardDisplay.instance.
    /// </summary>
    private void LeaderboardEntriesDownloaded(string leaderboardName, string leaderboardEntries)
    {
        GUIDialogs.Singleton.ShowProgressDialog = false;

        if (SteamLeaderboardDisplay.instance == null)
        {

            GameObject.Instantiate(LevelSelect.Singleton.steamLeaderboardDisplayPrefab);

        }

        // The hook delivers one entry per line.
        string[] entries = leaderboardEntries.Split('\n');

        if (SteamLeaderboardDisplay.instance.visible == false)
        {

            StartCoroutine(SteamLeaderboardDisplay.instance.Show());

        }

        // The page bounds passed here are those of the most recent download request, as set by
        // ShowLeaderboard or by the paging methods.
        SteamLeaderboardDisplay.instance.DisplayScores(startRange, endRange, entries);

    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Always resets to the first page. A known ID triggers a download right away, while an unknown
    /// one waits for LeaderboardFound.
    /// </summary>
    public void ShowLeaderboard(string leaderboardName)
    {

        //Check if the name isn't empty.
        if (leaderboardName != string.Empty)
        {

            leaderboardToShow = leaderboardName;

            //Reset ranges
            startRange = 0;
            endRange = 10;

            //First check if the leaderboard id has a valid value. If so, then the leaderboard exists.
            if (SteamLinkHook.Instance.GetLeaderboardID(leaderboardName) != 0)
            {

                GUIDialogs.Singleton.EnableProgressDialog("Working...");

                // On the first page, start 0 and end 10 request entries 0 through 11.
                SteamLinkHook.Instance.DownloadLeaderboardEntries(leaderboardName, startRange, endRange + 1); //Not using end range because it is zero-indexed

                waitingToShowLeaderboard = false;

            }
            else
            {
                //Show working progress dialog and call display score layout through find leaderboard callback

                GUIDialogs.Singleton.EnableProgressDialog("Working...");

                SteamLinkHook.Instance.FindOrCreateLeaderboard(leaderboardName, SteamLinkHook.ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, SteamLinkHook.ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);

                waitingToShowLeaderboard = true;

            }

        }
        else
        {

            Debug.LogError("Show Leaderboard called with empty leaderboard name");

        }

    }

    /// <summary>
    /// Moves both bounds forward by one page; from 0 and 10 this requests entries 10 through 21.
    /// </summary>
    public void ShowNext10Scores()
    {

        startRange += 10;
        endRange += 10;

        GUIDialogs.Singleton.EnableProgressDialog("Working...");

        SteamLinkHook.Instance.DownloadLeaderboardEntries(leaderboardToShow, startRange, endRange + 1); //Not using end range because it is zero-indexed

    }

    public void ShowPrevious10Scores()
    {

        // This guard stops startRange from going below zero when stepping back a page.
        if (startRange <= 0) //Need some entries to click on previous button unless someone is trying being sneaky
        {
            Debug.LogError("Start range is already zero or lower, can't show previous scores!");
            return;
        }

        startRange -= 10;
        endRange -= 10;

        GUIDialogs.Singleton.EnableProgressDialog("Working...");

        SteamLinkHook.Instance.DownloadLeaderboardEntries(leaderboardToShow, startRange, endRange + 1); //Not using end range because it is zero-indexed
    }

    /// <summary>
    /// Starts the display's hide coroutine on this component.
    /// </summary>
    public void CloseLeaderboardDisplay()
    {

        StartCoroutine(SteamLeaderboardDisplay.instance.Hide());

    }

    public void ShowAchievements()
    {

        SteamLinkHook.Instance.ActivateGameOverlayToWebPage(GetAchievementsURL());

    }

    /// <summary>
    /// Posts the score immediately if the board's ID is known; otherwise it queues the score and
    /// asks for the board, and LeaderboardFound posts the score later.
    /// </summary>
    public void ReportScore(int score, string leaderboardName)
    {

        if (leaderboardName != string.Empty)
        {

            //First check if the leaderboard id has a valid value. If so, then the leaderboard exists.
            if (SteamLinkHook.Instance.GetLeaderboardID(leaderboardName) != 0)
            {

                SteamLinkHook.Instance.SetLeaderboardScore(leaderboardName, score);

            }
            else
            {

                scoresToReport.Add(new ScoreReport(score, leaderboardName));

                SteamLinkHook.Instance.FindOrCreateLeaderboard(leaderboardName, SteamLinkHook.ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, SteamLinkHook.ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);

            }

        }
        else
        {

            Debug.LogError("Report Score called with empty leaderboard name");

        }

    }

    /// <summary>
    /// Fills the format string with the local user's Steam ID and communityGameName;
    /// ShowAchievements opens the result in the overlay.
    /// </summary>
    private string GetAchievementsURL()
    {
        return System.String.Format(achievementURLBase, SteamLinkHook.Instance.GetLocalUserSteamID(), communityGameName);
    }

    #endregion

}
