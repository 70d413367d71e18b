// Stand-in for the Steam client, which the game reaches through SteamLinkHook: leaderboards kept
// in memory, the overlay logged, and the signed-in user a setting that the host sets. As in Steam,
// answers come as callbacks on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SteamLinkHook : MonoBehaviour
{
    public static SteamLinkHook instance;

    public static SteamLinkHook Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("SteamLinkHook").AddComponent<SteamLinkHook>();
            return instance;
        }
    }

    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodAscending, k_ELeaderboardSortMethodDescending }

    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeTimeMilliSeconds }

    public delegate void FindOrCreateLeaderboardDelegate(string leaderboardName, bool success);
    public delegate void DownloadLeaderboardEntriesDelegate(string leaderboardName, string leaderboardEntries);

    public event FindOrCreateLeaderboardDelegate FindOrCreateLeaderboardEvent;
    public event DownloadLeaderboardEntriesDelegate DownloadLeaderboardEntriesEvent;

    // the signed-in user's Steam ID
    public ulong localUserSteamID = 1;

    private class Leaderboard
    {
        public ulong id;
        // 1 when lower scores are better, -1 when higher ones are
        public int sign;
        // one score a user
        public Dictionary<ulong, int> scores = new Dictionary<ulong, int>();
    }

    private Dictionary<string, Leaderboard> leaderboards = new Dictionary<string, Leaderboard>();

    // answers due on the next frame
    private List<Action> callbacks = new List<Action>();

    void Update()
    {
        List<Action> due = callbacks;
        callbacks = new List<Action>();
        foreach (Action callback in due)
            callback();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    // 0 until the board has been found or created
    public ulong GetLeaderboardID(string leaderboardName)
    {
        Leaderboard board;
        return leaderboards.TryGetValue(leaderboardName, out board) ? board.id : 0;
    }

    public void FindOrCreateLeaderboard(string leaderboardName, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
    {
        callbacks.Add(() =>
        {
            // Steam refuses an empty name or one longer than 128 characters
            bool success = leaderboardName.Length > 0 && leaderboardName.Length <= 128;
            if (success && !leaderboards.ContainsKey(leaderboardName))
                leaderboards[leaderboardName] = new Leaderboard { id = (ulong)leaderboards.Count + 1, sign = sortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? 1 : -1 };
            if (FindOrCreateLeaderboardEvent != null)
                FindOrCreateLeaderboardEvent(leaderboardName, success);
        });
    }

    // keeps the signed-in user's better score
    public void SetLeaderboardScore(string leaderboardName, int score)
    {
        Leaderboard board;
        int best;
        if (leaderboards.TryGetValue(leaderboardName, out board) &&
            (!board.scores.TryGetValue(localUserSteamID, out best) || board.sign * score < board.sign * best))
            board.scores[localUserSteamID] = score;
    }

    // sends the sorted entries from zero-based index start up to, not including, end: a line each
    // with rank, user and score
    public void DownloadLeaderboardEntries(string leaderboardName, int start, int end)
    {
        callbacks.Add(() =>
        {
            Leaderboard board;
            IEnumerable<string> entries = Enumerable.Empty<string>();
            if (leaderboards.TryGetValue(leaderboardName, out board))
                entries = board.scores.OrderBy(entry => board.sign * (long)entry.Value)
                    .Select((entry, index) => (index + 1) + " " + entry.Key + " " + entry.Value)
                    .Skip(start).Take(end - start);
            if (DownloadLeaderboardEntriesEvent != null)
                DownloadLeaderboardEntriesEvent(leaderboardName, string.Join("\n", entries));
        });
    }

    // the overlay can't be shown here
    public void ActivateGameOverlayToWebPage(string url)
    {
        Debug.Log("Steam overlay asked to open " + url);
    }

    public ulong GetLocalUserSteamID()
    {
        return localUserSteamID;
    }
}
