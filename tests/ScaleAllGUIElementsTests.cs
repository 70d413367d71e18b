/*
 * Checks that the scaler multiplies each GUI texture's pixel inset by screen size over the 640x480
 * default, separately on each axis. Each test sets the resolution, makes textures that share one
 * inset, then builds the scaler through Scaler and steps frames of 0.1 s.
 */
using UnityEngine;
using Xunit;

public class ScaleAllGUIElementsTests : SceneTest
{
    /// <summary>
    /// Every texture starts from this rectangle, so each expected rectangle is derived from it.
    /// </summary>
    static readonly Rect inset = new Rect(10f, 20f, 100f, 50f);

    static GUITexture Texture()
    {
        GUITexture texture = new GameObject("Texture").AddComponent<GUITexture>();
        texture.pixelInset = inset;
        return texture;
    }

    // added inactive, so that its fields are set before Awake, as the editor's are
    static void Scaler(bool waitBeforeScale, params GameObject[] itemsToActivate)
    {
        GameObject go = new GameObject("Scaler");
        go.SetActiveRecursively(false);
        ScaleAllGUIElements scaler = go.AddComponent<ScaleAllGUIElements>();
        scaler.defaultResolution = new Vector2(640f, 480f);
        scaler.waitBeforeScale = waitBeforeScale;
        scaler.waitTime = 1f;
        scaler.itemsToActivate = itemsToActivate;
        go.SetActiveRecursively(true);
    }

    [Fact]
    public void WaitsThenScalesActiveAndListedTexturesPerAxis()
    {
        Screen.SetResolution(1280, 1440, false);
        GUITexture shown = Texture(), listed = Texture(), hidden = Texture();
        listed.gameObject.SetActiveRecursively(false);
        hidden.gameObject.SetActiveRecursively(false);
        Scaler(true, listed.gameObject);

        // Nine frames are 0.9 s, still under the 1 s wait, so nothing has changed yet. Two more
        // frames pass it.
        Frames(9);
        Assert.Equal(inset, shown.pixelInset);
        Frames(2);
        // 1280/640 gives 2 on x and 1440/480 gives 3 on y, so (10, 20, 100, 50) becomes (20, 60,
        // 200, 150).
        Rect scaled = new Rect(20f, 60f, 200f, 150f);
        Assert.Equal(scaled, shown.pixelInset);
        Assert.Equal(scaled, listed.pixelInset);
        // The listed object is scaled but is left inactive afterwards.
        Assert.False(listed.gameObject.activeSelf);
        // Inactive and not listed, so it is skipped.
        Assert.Equal(inset, hidden.pixelInset);
    }

    [Fact]
    public void ScalesAtOnceUnlessAtTheDefaultResolution()
    {
        Screen.SetResolution(640, 480, false);
        GUITexture texture = Texture();
        Scaler(false);
        Assert.Equal(inset, texture.pixelInset);
        Assert.Contains("No need to scale", log.ToString());

        Screen.SetResolution(320, 960, false);
        Scaler(false);
        // The first scaler left the inset unchanged. Here 320/640 gives 0.5 and 960/480 gives 2.
        Assert.Equal(new Rect(5f, 40f, 50f, 100f), texture.pixelInset);
    }
}
