using UnityEngine;
using System.Collections;

public class ScaleAllGUIElements : MonoBehaviour
{
    // Scripts for scaling the GUI-elements when the scene is started

    // Assigned in editor, this is the size of the screen for which the sizing of the GUI elements was performed
    // Default resolution when the UI elements was made / positioned in the editor
    public Vector2 defaultResolution;

    // whether we wait for some time before making the scaling operation, if the elements do immediately not popup
    public bool waitBeforeScale;

    // how much time we wait before scaling (if waitBeforeScale is true)
    public float waitTime; 

    // objects that are activated temporarily so they get scaled too
    public GameObject [] itemsToActivate;

    /// <summary>
    /// Runs in Awake so the insets are scaled before any frame is drawn with the unscaled layout.
    /// </summary>
    void Awake()
    {
    	// code assumes that the editor designer knows how big the menu is supposed to be
        if (waitBeforeScale) 
        {
        	// delay some time before scaling
            StartCoroutine(WaitAndScale());
        }
        else 
        {
            // The immediate path does not activate itemsToActivate, so inactive elements stay
            // unscaled.
            ScaleGUIElements();
        }
    }

    IEnumerator WaitAndScale()
    {
        // The listed objects are switched on only for the scaling and switched off again
        // afterwards; FindObjectsOfType does not find inactive objects, so they would otherwise be
        // skipped.
        yield return new WaitForSeconds(waitTime);

        // make all previously deactivated objects exist momentarily so they
        // get properly scaled

        EnableCertainDeactivatedObjects(true);

        ScaleGUIElements();

        EnableCertainDeactivatedObjects(false);
    }

    void EnableCertainDeactivatedObjects(bool enable)
    {
    	// activate or deactivate each listed object with its children
        foreach (GameObject item in itemsToActivate)
        {
            item.SetActiveRecursively(enable);
        }
    }

    void ScaleGUIElements()
    {
        // Rescale all GUITextures on the screen to easier target multiple resolutions without modifying the UI

        // Get the current resolution
        Vector2 currentResolution = new Vector2(Screen.width, Screen.height);

        // Check if there is need to scale the elements
        if (Mathf.Approximately(currentResolution.x, defaultResolution.x) &&
            Mathf.Approximately(currentResolution.y, defaultResolution.y)) 
        {
        	// for most cases
            Debug.Log("Current resolution matches default resolution. No need to scale GUITextures.");
            // An exact match needs no work and avoids an accumulated float drift.
            return;
        }
        
        Debug.Log("Default res: " + defaultResolution.ToString() + " Current res: " + currentResolution.ToString() + " - Scaling GUITextures.");

        // Calculate the scale factor using current screen size, and scale the elements
        Vector2 scaleFactor = new Vector2(currentResolution.x/defaultResolution.x, currentResolution.y/defaultResolution.y);

        // Fetch all GUITextures in the scene
        GUITexture [] uiTextures = FindObjectsOfType(typeof(GUITexture)) as GUITexture[];

        // Check each UI element and adjust the inset
        foreach (GUITexture uiTexture in uiTextures)
        {
            // Position and size are scaled per axis, so on a different aspect ratio the elements
            // stretch.
            Rect inset = uiTexture.pixelInset;
            inset.width *= scaleFactor.x;
            inset.height *= scaleFactor.y;
            inset.x *= scaleFactor.x;
            inset.y *= scaleFactor.y;
            uiTexture.pixelInset = inset;
        }
    }
}
