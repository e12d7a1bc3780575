using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bottom bar handlers. The hide and chat handlers do nothing.
/// </summary>
public class _bottom_nav_script : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowSceneMenu()
    {
        // Passes the bar's parent as the object the menu is shown for.
        FMessageBox.mb.ShowMenu(gameObject.transform.parent.gameObject);
    }

    public void HideSceneMenu()
    {

    }

    public void ChatView()
    {

    }

}
