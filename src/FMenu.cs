/*
 * Slides a menu panel's "content" children in from x = -1000 and back out, then hands a scene name
 * to the SwitchScene component on the same object. Show moves every child off to the left, turns
 * the panel on and starts doShow, which tweens the children in one by one. OpenScene starts
 * doHide, which tweens them back out and then calls SwitchScene.OpenScene. While either animation
 * runs, isLoading is true and OpenScene does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FMenu : MonoBehaviour
{
    public GameObject sceneMenu;
    SwitchScene switchScene;

    bool isLoading;

    // Use this for initialization
    void Start()
    {
        // doHide calls this component at its end, so a SwitchScene must be attached to the same
        // GameObject.
        switchScene = GetComponent<SwitchScene>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenScene(string pScene)
    {

        // Names of length 0 or 1, such as "" or "A", are ignored.
        if (pScene.Length <= 1) { return; }
        if (isLoading) { return; }

        StartCoroutine(doHide(pScene));

    }

    public void Show()
    {
        isLoading = true;

        GameObject content = sceneMenu.transform.Find("content").gameObject;
        VerticalLayoutGroup vert = content.GetComponent<VerticalLayoutGroup>();
        // The layout group is switched off so it does not reset the x positions set by hand below;
        // it stays off afterwards.
        vert.enabled = false;
        int count = content.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            GameObject item = content.transform.GetChild(i).gameObject;
            // Only x moves, to -1000, so each row keeps its laid-out height and slides in
            // horizontally.
            item.transform.localPosition = new Vector2(-1000, item.transform.localPosition.y);
        }

        sceneMenu.SetActive(true);

        StartCoroutine(doShow());
    }

    IEnumerator doShow()
    {
        // Waits one frame after the panel is turned on before any tween starts.
        yield return null;

        GameObject content = sceneMenu.transform.Find("content").gameObject;
        int count = content.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            GameObject item = content.transform.GetChild(i).gameObject;
            item.transform.DOLocalMoveX(0.0f, 0.5f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.03f);
        }

        // Each tween lasts 0.5s, so 0.6s after the last one starts it has finished. With 5 rows
        // the lock clears after about 5 × 0.03 + 0.6 = 0.75s.
        yield return new WaitForSeconds(0.6f);
        isLoading = false;
    }

    IEnumerator doHide(string pScene)
    {
        isLoading = true;

        yield return null;

        GameObject content = sceneMenu.transform.Find("content").gameObject;
        int count = content.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            GameObject item = content.transform.GetChild(i).gameObject;
            item.transform.DOLocalMoveX(-1000, 0.5f).SetEase(Ease.InBack);
            yield return new WaitForSeconds(0.03f);
        }

        // This wait is shorter than the 0.5s tween, so the scene switch begins before the last row
        // has fully left.
        yield return new WaitForSeconds(0.4f);
        switchScene.OpenScene(pScene);
    }

    public void Hide()
    {
        if (sceneMenu != null) { Destroy(sceneMenu); }
    }

}
