/*
 * Drives the chat panel UI on top of the shared FChat instance reached through
 * FMessageBox.mb.fchat. Start registers callbacks so each new general or guild line redraws the
 * matching TextMeshPro text, and each channel change updates the channel label. OnDestroy
 * registers null to detach those callbacks. The selected tab, 0 for general and 1 for guild,
 * decides both which view is shown and which send method SendMessageX calls. Show attaches the
 * panel to a canvas before displaying it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class FChatBridge : MonoBehaviour, IPointerClickHandler
{
    public GameObject sceneChat;
    private GameObject passCanvas;
    public TextMeshProUGUI textNormal;
    public TextMeshProUGUI textGuild;
    public TMP_InputField textInput;
    public ScrollRect scrollrectNormal;
    public ScrollRect scrollrectGuild;
    public InputField inputChannel;
    public GameObject sceneChannels;
    public TextMeshProUGUI textCurrentChannel;

    public GameObject sceneGeneral;
    public GameObject sceneGuild;

    int selected;
    public Sprite spSelected;
    public Sprite spDefault;

    public Image btnImgNormal;
    public Image btnImgGuild;

    Camera cam;

    void Start()
    {
        // FChat keeps one delegate per slot, so registering here replaces whatever another bridge
        // registered earlier.
        FMessageBox.mb.fchat.registerOnMessageGotNormal(delegate () {
            UpdateTextNormal();
        });

        FMessageBox.mb.fchat.registerOnMessageGotGuild(delegate () {
            UpdateTextGuild();
        });

        FMessageBox.mb.fchat.registerOnChannelChangeNormal(delegate () {
            int tmp = FMessageBox.mb.fchat.GetCurrentChannel();

            UpdateChannel("" + tmp);
        });

        // The first Camera found is used for the link hit tests in OnPointerClick.
        cam = FindObjectOfType(typeof(Camera)) as Camera;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Returns the index of the link under the pointer in the general text, or -1 when the
        // pointer is over no link.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(textNormal, Input.mousePosition, cam);
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = textNormal.textInfo.linkInfo[linkIndex];

            int hashCode = linkInfo.hashCode;
        }
    }

    void Update()
    {
        
    }

    public void SetCustomCanvas(GameObject pOb)
    {
        passCanvas = pOb;
    }

    public void ShowGeneral()
    {
        sceneGuild.SetActive(false);
        sceneGeneral.SetActive(true);
        UpdateTextNormal();
    }

    public void ShowGuild()
    {
        sceneGuild.SetActive(true);
        sceneGeneral.SetActive(false);
        UpdateTextGuild();
    }

    public void DisplayChatPanel(int v)
    {
        selected = v;

        switch (selected)
        {
            // default shares case 0, so any value other than 1 shows the general view.
            default:
            case 0:
                ShowGeneral();
                btnImgNormal.sprite = spSelected;
                btnImgGuild.sprite = spDefault;
                break;

            case 1:
                ShowGuild();
                btnImgNormal.sprite = spDefault;
                btnImgGuild.sprite = spSelected;
                break;
        }
    }

    /// <summary>
    /// int.Parse throws on empty or non-numeric input, which lands in the catch with the generic
    /// prompt. Numbers outside 1 to 10 are refused before sending: 0 or 11 show the range message,
    /// while 5 is sent and closes the picker.
    /// </summary>
    public void ChangeChannel()
    {
        try
        {
            int tmp = int.Parse(inputChannel.text);

            if (tmp > 10)
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error", "Allowed channel numbers [1-10]", this.sceneChat, null);
                return;
            }

            if (tmp <= 0)
            {
                FMessageBox.mb.Show_MessageBoxInfo("Error", "Allowed channel numbers [1-10]", this.sceneChat, null);
                return;
            }

            FMessageBox.mb.fchat.SendChangeChannel(tmp);

            HideChannels();
        }
        catch(Exception ex)
        {
            Debug.Log("ex: " + ex.Message);

            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please enter a correct channel number [1-10]", this.sceneChat, null);
        }
    }

    public void ShowChannels()
    {
        sceneChannels.SetActive(true);
    }

    public void HideChannels()
    {
        sceneChannels.SetActive(false);
    }

    void OnDestroy()
    {
        FMessageBox.mb.fchat.registerOnMessageGotNormal(null);

        FMessageBox.mb.fchat.registerOnMessageGotGuild(null);

        FMessageBox.mb.fchat.registerOnChannelChangeNormal(null);
    }

    public void SendMessageX()
    {
        if (!FMessageBox.mb.fchat.isConnected)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Not connected", "Not connected to chat server", this.sceneChat, null);
            return;
        }

        string message = textInput.text;
        // The input box is cleared before validation, so rejected text is lost.
        textInput.text = string.Empty;

        // Accepted length is 1 to 300 characters; text made only of spaces still passes.
        if(message.Length < 1)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Please enter a message", this.sceneChat, null);
            return;
        }

        if (message.Length > 300)
        {
            FMessageBox.mb.Show_MessageBoxInfo("Error", "Message is too long", this.sceneChat, null);
            return;
        }

        // Uses the tab last set by DisplayChatPanel; any value other than 1 goes to general chat.
        switch (selected)
        {
            default:
            case 0:
                FMessageBox.mb.fchat.SendMsg(message);
                break;

            case 1:
                FMessageBox.mb.fchat.SendMsgGuild(message);
                break;
        }
        
    }

    public void Hide()
    {
        sceneChat.SetActive(false);
    }

    public void Show()
    {

        // Without a canvas from SetCustomCanvas, the first Canvas in the scene is used; if there
        // is none at all, the panel stays hidden.
        if (passCanvas == null)
        {
            Canvas oCanvasObject = FindObjectOfType(typeof(Canvas)) as Canvas;

            if (oCanvasObject != null)
            {
                passCanvas = oCanvasObject.gameObject;
            }
        }

        if (passCanvas == null)
        {
            Debug.Log("no canvas");
            return;
        }

        sceneChat.SetActive(true);
        // SetParent with worldPositionStays false keeps the panel's local layout under the new
        // canvas instead of keeping its world position.
        sceneChat.transform.SetParent(passCanvas.transform, false);

        // Reapplies the current tab and redraws its text.
        DisplayChatPanel(selected);
    }

    public void UpdateChannel(string pChannel)
    {
        textCurrentChannel.text = "Channel "+pChannel;
    }

    void UpdateTextNormal()
    {
        string tmp = FMessageBox.mb.fchat.GetMessagesNormal();
        textNormal.text = tmp;
        if(scrollrectNormal != null)
        {
            // Zero is the bottom of a vertical ScrollRect, so the newest line stays in view after
            // each redraw.
            scrollrectNormal.verticalNormalizedPosition = 0;
        }
    }

    void UpdateTextGuild()
    {
        string tmp = FMessageBox.mb.fchat.GetMessagesGuild();
        textGuild.text = tmp;
        if (scrollrectGuild != null)
        {
            scrollrectGuild.verticalNormalizedPosition = 0;
        }
    }
}
