/*
 * Drives the leaderboard singleton through the SteamLinkHook instance, whose localUserSteamID
 * decides whose score a report is. Results are read from the display prefab's TextMesh and from
 * the dialog TextMesh. The constructor gives a LevelSelect the display prefab and adds the dialog
 * object before taking the singleton. Board lookups and downloads finish only as Frames runs, so
 * the tests assert the state between frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SteamLeaderboardsTests : SceneTest
{
    /// <summary>
    /// Dialog text expected when a board cannot be brought up.
    /// </summary>
    const string couldNotShow = "Error\nCould not bring up leaderboard.\nPlease try again soon.";

    readonly TextMesh dialog;
    readonly SteamLeaderboards leaderboards;

    public SteamLeaderboardsTests()
    {
        GameObject prefab = Player.NewPrefab("Display");
        prefab.AddComponent<TextMesh>();
        prefab.AddComponent<SteamLeaderboardDisplay>();
        new GameObject("LevelSelect").AddComponent<LevelSelect>().steamLeaderboardDisplayPrefab = prefab;
        GameObject dialogs = new GameObject("Dialogs");
        dialog = dialogs.AddComponent<TextMesh>();
        dialogs.AddComponent<GUIDialogs>();
        leaderboards = SteamLeaderboards.Singleton;
    }

    static string Shown
    {
        get { return SteamLeaderboardDisplay.instance.GetComponent<TextMesh>().text; }
    }

    // user n scores n * 10, so that ranks and users match
    static string Ranks(int first, int last)
    {
        // Each line is rank, user and score, so Ranks(1, 2) gives "1 1 10\n2 2 20".
        return string.Join("\n", Enumerable.Range(first, last - first + 1).Select(n => n + " " + n + " " + n * 10));
    }

    void Report(int users)
    {
        // Reports from the highest user down. A frame after each report lets a pending board
        // lookup finish.
        for (int user = users; user >= 1; user--)
        {
            SteamLinkHook.Instance.localUserSteamID = (ulong)user;
            leaderboards.ReportScore(user * 10, "Desert");
            Frames(1);
        }
    }

    [Fact]
    public void ScoreWaitsForTheBoardThenPostsAtOnceOnAKnownOne()
    {
        SteamLinkHook.Instance.localUserSteamID = 2;
        leaderboards.ReportScore(20, "Desert");
        // Right after the first report the board ID is still 0, so the score waits on the lookup.
        Assert.Equal(0ul, SteamLinkHook.Instance.GetLeaderboardID("Desert"));
        Frames(1);
        SteamLinkHook.Instance.localUserSteamID = 1;
        // The board is known after that frame, so this score is posted with no frame between.
        leaderboards.ReportScore(10, "Desert");
        // posted under user 1 before user 3 signs in
        SteamLinkHook.Instance.localUserSteamID = 3;
        // An empty name is only logged. User 3 never appears in the ranks shown below.
        leaderboards.ReportScore(30, string.Empty);
        Assert.Contains("Report Score called with empty leaderboard name", log.ToString());

        leaderboards.ShowLeaderboard("Desert");
        Frames(1);
        Assert.Equal(Ranks(1, 2), Shown);
    }

    [Fact]
    public void ShowingFindsTheBoardAndDisplaysTheFirstElevenEntries()
    {
        leaderboards.ShowLeaderboard("Canyon");
        // An unknown board takes two frames: after the first, the dialog still reads Working...;
        // after the second, the display is visible and the dialog is cleared.
        Assert.Equal("Working...", dialog.text);
        Frames(1);
        Assert.Equal("Working...", dialog.text);
        Frames(1);
        Assert.True(SteamLeaderboardDisplay.instance.visible);
        Assert.Equal(string.Empty, dialog.text);

        Report(15);
        leaderboards.ShowLeaderboard("Desert");
        Frames(1);
        // Fifteen scores exist, but only ranks 1 to 11 are shown.
        Assert.Equal(Ranks(1, 11), Shown);
    }

    [Fact]
    public void ShowingARefusedOrEmptyNameFails()
    {
        // A 129-character name is refused. After two frames the error is shown and no display was
        // made.
        leaderboards.ShowLeaderboard(new string('x', 129));
        Frames(2);
        Assert.Equal(couldNotShow, dialog.text);
        Assert.Null(SteamLeaderboardDisplay.instance);

        leaderboards.ShowLeaderboard(string.Empty);
        Assert.Contains("Show Leaderboard called with empty leaderboard name", log.ToString());
    }

    [Fact]
    public void PagesMoveByTenAndNotBeforeTheFirst()
    {
        Report(25);
        leaderboards.ShowLeaderboard("Desert");
        Frames(1);
        leaderboards.ShowPrevious10Scores();
        // On the first page, Previous only logs and never shows the Working... dialog.
        Assert.Contains("Start range is already zero or lower, can't show previous scores!", log.ToString());
        Assert.Equal(string.Empty, dialog.text);

        leaderboards.ShowNext10Scores();
        Frames(1);
        // Next moves the range by ten, to ranks 11 to 21 of 25.
        Assert.Equal(Ranks(11, 21), Shown);
        leaderboards.ShowPrevious10Scores();
        Frames(1);
        Assert.Equal(Ranks(1, 11), Shown);
    }

    [Fact]
    public void CloseHidesTheDisplay()
    {
        leaderboards.ShowLeaderboard("Desert");
        Frames(2);
        leaderboards.CloseLeaderboardDisplay();
        Assert.False(SteamLeaderboardDisplay.instance.visible);
    }

    [Fact]
    public void AchievementsOpenTheSignedInUsersStatsPage()
    {
        SteamLinkHook.Instance.localUserSteamID = 4242;
        leaderboards.ShowAchievements();
        // The profile address is built from the signed-in ID and written to the console that log
        // captures.
        Assert.Contains("steamcommunity.com/profiles/4242/stats/", log.ToString());
    }
}
