/*
 * Shows a short popup of the latest chat line: as FChat's notify callback it scales a text
 * background in, and Update counts frames down before scaling it out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

/*
 *  This class is for animation when chat message arrives
 */ 

public class FChatNotify : MonoBehaviour
{
    [SerializeField]
    public GameObject sceneNotify;
    [SerializeField]
    public TextMeshProUGUI textInfo;
    [SerializeField]
    public Button btnChat;
    public GameObject imgTextBg;
    private bool isAni;
    /// <summary>
    /// Counted in frames, not seconds, so 150 frames is about 2.5 seconds at 60 fps and longer at
    /// lower frame rates.
    /// </summary>
    private int cd = 150;
    private int maxcd = 150;
    // Use this for initialization
    void Start ()
    {
        FMessageBox.mb.fchat.registerNotify(delegate (string msg) {

            AniamtionShowText(msg);

        });

        imgTextBg.transform.localScale = new Vector3(1, 0, 1);

    }

    public void Show()
    {
        // Only the direct parent is checked for a Canvas; when it has none, null is passed to
        // ShowChat.
        Canvas mCanvas = transform.parent.gameObject.GetComponent<Canvas>();

        if (mCanvas != null)
        {
            FMessageBox.mb.ShowChat(mCanvas.gameObject);
        }
        else
        {
            FMessageBox.mb.ShowChat(null);
        }
    }

    void Update()
    {
        if(cd > 0)
        {
            cd--;

            if(cd <= 0)
            {
                hideAnimation();
            }
        }
    }

    public void AniamtionShowText(string msg)
    {
        try
        {
            // Each new message restarts both the countdown and the scale from 0, so a burst of
            // messages keeps the popup open until 150 frames pass with no new one.
            cd = maxcd;
            imgTextBg.transform.localScale = new Vector3(1, 0, 1);

            textInfo.text = "" + msg;
            imgTextBg.transform.DOScaleY(1, 0.8f);
        }
        catch(Exception ex)
        {
            Debug.Log("er: " + ex.Message);
        }
    }

    void hideAnimation()
    {
        try
        {
            imgTextBg.transform.DOScaleY(0, 0.6f);
        }
        catch (Exception ex)
        {
            Debug.Log("erx: " + ex.Message);
        }
    }

    void OnDestroy()
    {
        FMessageBox.mb.fchat.registerNotify(null);
    }
}
