/*
 * Loads scenes asynchronously behind a message-box spinner and quits the application, asking for
 * confirmation first when a canvas is known. OpenScene resolves the canvas, then DoLoadScene shows
 * the spinner, polls the load each frame and removes the spinner partway through.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SwitchScene : MonoBehaviour {

    // Connect the prefab here for message box use
    public GameObject passCanvas;

    public SwitchScene()
    {

    }

    public void OpenScene(string pName)
    {

        if(passCanvas == null)
        {
            GameObject navObject = GameObject.Find("TopNavBar");
            if(navObject != null)
            {
                // Falls back to the parent of the TopNavBar object as the canvas; if neither
                // exists, the scene loads with no spinner.
                passCanvas = navObject.gameObject.transform.parent.gameObject;
            }
        }
        StartCoroutine(DoLoadScene(pName));
    }

    private IEnumerator DoLoadScene(string pName)
    {
        GameObject ob = null;
        if(passCanvas != null)
        {
            ob = FMessageBox.mb.ShowSpinner(passCanvas);
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(pName);

        while(!async.isDone)
        {
            // The spinner is removed once progress passes 0.7, before the load finishes; clearing
            // ob ends it only once.
            if(async.progress > 0.7f && ob != null)
            {
                FMessageBox.mb.EndSpinner(ob);
                ob = null;
            }
            yield return null;
        }
    }

    public void EndGame()
    {
        if (passCanvas != null)
        {
            // The quit runs only from the confirm callback.
            FMessageBox.mb.Show_ConfirmMessageBox(string.Empty, "Are you sure?", passCanvas, (string ac) =>
            {
                Application.Quit();
            }, null);
        }
        else
        {
            Application.Quit();
        }
    }

}
