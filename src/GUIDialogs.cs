using UnityEngine;

/*
 * Shows the game's dialogs on a TextMesh: the progress text while it is wanted, and modal messages.
 */

public class GUIDialogs : MonoBehaviour
{
    // static class member that lets us check singleton
    private static GUIDialogs singleton;

    // pointer to graphical text object
    private TextMesh tm;

    // text shown while the progress dialog is on
    private string progressText = string.Empty;

    private bool showProgressDialog;

    public static GUIDialogs Singleton
    {
        get
        {
            // finds the dialogs in the scene, or creates them with a text object of their own
            if (singleton == null)
            {
                singleton = FindObjectOfType(typeof(GUIDialogs)) as GUIDialogs;

                if (singleton == null)
                {
                    GameObject go = new GameObject("GUIDialogs");
                    go.AddComponent<TextMesh>();
                    singleton = go.AddComponent<GUIDialogs>();
                }
            }

            return singleton;
        }
    }

    // turning it off takes the progress text away
    public bool ShowProgressDialog
    {
        get { return showProgressDialog; }
        set
        {
            showProgressDialog = value;
            tm.text = value ? progressText : string.Empty;
        }
    }

    void Awake()
    {
        tm = GetComponent<TextMesh>();
    }

    void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }

    public void EnableProgressDialog(string text)
    {
        progressText = text;
        ShowProgressDialog = true;
    }

    public void EnableModalDialog(string title, string message)
    {
        tm.text = title + "\n" + message;
    }
}
