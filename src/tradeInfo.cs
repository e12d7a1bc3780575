/*
 * Shows the object held in infoButton from infoPressed and hides it from infoQuit.
 */
using UnityEngine;
using UnityEngine.UI;

public class tradeInfo : MonoBehaviour
{
    public GameObject infoButton;


    public void infoPressed()
    {
        infoButton.gameObject.SetActive(true);
    }

    public void infoQuit()
    {
        infoButton.gameObject.SetActive(false);
    }
}
