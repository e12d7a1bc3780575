/*
 * Shows and hides the event list panel and loads scenes in single mode behind a spinner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class _eventLoader : MonoBehaviour
{
    public GameObject passCanvas;
    public GameObject sceneEventList;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void ShowEventList()
    {
        FMessageBox.mb.doAnimateScaleUp(sceneEventList);
    }

    public void HideEventList()
    {
        sceneEventList.SetActive(false);
    }


    public void OpenScene(string pName)
    {
        StartCoroutine(DoLoadScene(pName));
    }

    IEnumerator DoLoadScene(string pName)
    {
        GameObject ob = FMessageBox.mb.ShowSpinner(passCanvas);

        // Yields one frame so the spinner appears before loading starts.
        yield return null;
        AsyncOperation async = SceneManager.LoadSceneAsync(pName, LoadSceneMode.Single);
        // Polls once per frame until loading completes, then removes the spinner.
        while (!async.isDone)
        {
            yield return null;
        }
        FMessageBox.mb.EndSpinner(ob);

    }
}
