// The start: does the host's part, which the Unity editor and player do. It builds the scene in
// code, runs frames and prints what each job produced.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    static void Main()
    {
        // Clears any objects left from earlier and sets Time.time back to zero, so the frames
        // below start on a fresh clock.
        Player.NewScene();
        // This size gives ViewportToWorldPoint its aspect of 1280/720, unlike the 640x480 layout
        // that the GUI scaler is told about below.
        Screen.SetResolution(1280, 720, false);

        // a camera looking along -x, so that the terrain runs along +z
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(30f, 5f, 0f);
        // A turn of -90 degrees about y takes the view's forward (0,0,1) to (-1,0,0) and its right
        // (1,0,0) to (0,0,1), so viewport x = 1 lies toward +z.
        cam.transform.rotation = Quaternion.AngleAxis(-90f, new Vector3(0f, 1f, 0f));

        CreateMesh terrain = new GameObject("Terrain").AddComponent<CreateMesh>();
        terrain.tilePrefab = Prefab("Tile");
        terrain.rockPrefab = Prefab("Rock");
        terrain.tileWidthRange = new Vector2(1f, 3f);
        terrain.tileDepthRange = new Vector2(5f, 15f);
        terrain.yTopRange = new Vector2(0f, 2f);
        terrain.yBottom = -5f;
        terrain.camHorizontalTolerance = 10f;

        TextMesh countdown = Timer(false), dots = Timer(true);

        // GUI laid out for 640x480; the third element is inactive and listed to be scaled too
        GameObject[] gui = { Texture("Play", 20f, 20f), Texture("Quit", 20f, 80f), Texture("Credits", 400f, 20f) };
        gui[2].SetActiveRecursively(false);
        GameObject scalerObject = new GameObject("GUI Scaler");
        // Deactivating the object before the scaler is added delays the scaler's Awake until
        // activation, after its fields are set and the unscaled insets are printed.
        scalerObject.SetActiveRecursively(false);
        ScaleAllGUIElements scaler = scalerObject.AddComponent<ScaleAllGUIElements>();
        scaler.defaultResolution = new Vector2(640f, 480f);
        scaler.waitBeforeScale = true;
        scaler.waitTime = 0.5f;
        scaler.itemsToActivate = new[] { gui[2] };
        Console.WriteLine("Insets before scaling: " + Insets(gui));
        scalerObject.SetActiveRecursively(true);

        string dotsShown = string.Empty;
        // 300 frames of 0.02 s make the 6 seconds reported below, and the camera, moved 1 unit
        // along +z each frame, ends at z = 300.
        for (int frame = 0; frame < 300; frame++)
        {
            cam.transform.position = cam.transform.position + new Vector3(0f, 0f, 1f);
            Player.Frame(0.02f);
            if (!dotsShown.EndsWith(dots.text + " "))
                dotsShown += dots.text + " ";
        }

        MeshFilter[] tiles = Named("Tile(Clone)");
        MeshFilter last = tiles[tiles.Length - 1];
        Console.WriteLine("Tiles: " + tiles.Length + ", rocks: " + Named("Rock(Clone)").Length);
        // At 30 units along the view, the plane x = 0, the half height is 30 × tan 30° ≈ 17.32 and
        // the half width is 17.32 × 1280/720 ≈ 30.79, so the edge plus tolerance is about 340.79.
        Console.WriteLine("Terrain ends at z = " + (last.transform.position.z + last.mesh.vertices[5].z)
            + "; camera's right edge plus tolerance at z = " + (cam.ViewportToWorldPoint(new Vector3(1f, 0f, cam.transform.position.x)).z + terrain.camHorizontalTolerance));
        Console.WriteLine("Countdown: " + countdown.text);
        Console.WriteLine("Dots, as they changed over 6 seconds: " + dotsShown);
        Console.WriteLine("Insets after scaling: " + Insets(gui) + "; Credits active: " + gui[2].activeSelf);

        // leaderboards: the display is a prefab asset that LevelSelect holds
        GameObject display = Player.NewPrefab("Leaderboard Display");
        // NewPrefab keeps this object out of the scene, so its Awake never runs and
        // SteamLeaderboardDisplay.instance is set only by an instantiated copy.
        display.AddComponent<TextMesh>();
        display.AddComponent<SteamLeaderboardDisplay>();
        new GameObject("Level Select").AddComponent<LevelSelect>().steamLeaderboardDisplayPrefab = display;
        GameObject dialogs = new GameObject("Dialogs");
        // The TextMesh goes on first because AddComponent runs the GUIDialogs Awake at once, and
        // that Awake looks the TextMesh up.
        TextMesh dialog = dialogs.AddComponent<TextMesh>();
        dialogs.AddComponent<GUIDialogs>();

        SteamLeaderboards leaderboards = SteamLeaderboards.Singleton;
        for (int user = 1; user <= 25; user++)
        {
            SteamLinkHook.Instance.localUserSteamID = 1000ul + (ulong)user;
            // The score is 60000 plus (user × 7919) mod 5000: user 1 gets 62919 and user 2 gets
            // 60838, under user IDs 1001 and 1002.
            leaderboards.ReportScore(60000 + user * 7919 % 5000, "Desert");
            // SteamLinkHook answers only in its Update, so this frame lets its queued callbacks
            // run before the next user is signed in.
            Player.Frame(0.02f);
        }

        Step("ShowLeaderboard", () => leaderboards.ShowLeaderboard("Desert"), dialog);
        Step("ShowNext10Scores", leaderboards.ShowNext10Scores, dialog);
        Step("ShowPrevious10Scores", leaderboards.ShowPrevious10Scores, dialog);
        Step("CloseLeaderboardDisplay", leaderboards.CloseLeaderboardDisplay, dialog);
        Step("ShowAchievements", leaderboards.ShowAchievements, dialog);
    }

    /// <summary>
    /// Instantiate gives each copy member-wise clones of these two components, and the prefab
    /// itself stays out of the scene, where Named can't find it.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = Player.NewPrefab(name);
        prefab.AddComponent<MeshFilter>();
        prefab.AddComponent<MeshCollider>();
        return prefab;
    }

    static TextMesh Timer(bool elipses)
    {
        GameObject go = new GameObject("Timer");
        TextMesh text = go.AddComponent<TextMesh>();
        go.AddComponent<LegalTimer>().elipses = elipses;
        return text;
    }

    static GameObject Texture(string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<GUITexture>().pixelInset = new Rect(x, y, 100f, 40f);
        return go;
    }

    static string Insets(GameObject[] gui)
    {
        return string.Join(", ", gui.Select(go => go.name + " " + go.GetComponent<GUITexture>().pixelInset));
    }

    /// <summary>
    /// This searches only active objects in the scene, in the order they were added, so the last
    /// tile in the result is the newest one still present.
    /// </summary>
    static MeshFilter[] Named(string name)
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)).Cast<MeshFilter>().Where(filter => filter.gameObject.name == name).ToArray();
    }

    /// <summary>
    /// The dialog is printed right after the call and again after three frames, once the queued
    /// callbacks, updates and due coroutines have run.
    /// </summary>
    static void Step(string name, Action action, TextMesh dialog)
    {
        Console.WriteLine("== " + name);
        action();
        Console.WriteLine("Dialog: " + dialog.text);
        for (int frame = 0; frame < 3; frame++)
            Player.Frame(0.02f);
        SteamLeaderboardDisplay display = SteamLeaderboardDisplay.instance;
        Console.WriteLine(display.visible ? "Display:\n" + display.GetComponent<TextMesh>().text : "Display hidden");
        Console.WriteLine("Dialog: " + dialog.text);
    }
}
