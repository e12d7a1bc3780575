/*
 * Handles the side panels of the dungeon menu. The rank and reward panels are filled from text
 * held by the DungeonHome on the same object, and a deck picker lets the user change decks.
 * Choosing a deck asks for confirmation, then DoSetDeck posts the session credentials and deck
 * number to the server behind a spinner and reads the JSON reply. A success reply relabels both
 * deck texts and reopens the dungeon scene; error replies either show a message or send the user
 * home. Start must run first, because the scene switcher and the home reference are fetched there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using LitJson;

public class FDungeonOther : MonoBehaviour
{

    public GameObject passCanvas;
    public GameObject sceneDeck;
    SwitchScene switchScene;

    public TextMeshProUGUI textCurrentDeckButton;
    public TextMeshProUGUI textCurrentDeck;

    public GameObject sceneRank;
    public GameObject sceneRewards;

    /// <summary>
    /// Source of the rank_data and reward_data strings; it must sit on the same GameObject.
    /// </summary>
    DungeonHome _home;
    public TextMeshProUGUI textRank;
    public TextMeshProUGUI textRewards;

    // Start is called before the first frame update
    void Start()
    {
        switchScene = this.GetComponent<SwitchScene>();
        _home = this.GetComponent<DungeonHome>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowRank()
    {
        sceneRank.SetActive(true);
        textRank.text = this._home.rank_data;
    }

    public void HideRank()
    {
        sceneRank.SetActive(false);
    }

    public void ShowReward()
    {
        sceneRewards.SetActive(true);
        textRewards.text = _home.reward_data;
    }

    public void HideReward()
    {
        sceneRewards.SetActive(false);
    }

    public void ShowDeckChange()
    {
        sceneDeck.SetActive(true);
        // The panel mirrors whatever the deck button currently shows.
        textCurrentDeck.text = textCurrentDeckButton.text;
    }

    public void HideDeckChange()
    {
        sceneDeck.SetActive(false);
    }

    public void SetDeckDate(int pDeck)
    {
        // The deck is sent only after the user confirms; no callback is passed for declining.
        FMessageBox.mb.Show_ConfirmMessageBox("Deck", "Are you sure?", passCanvas, (xd) =>
        {

            StartCoroutine(DoSetDeck(pDeck));
        }, null);
    }


    IEnumerator DoSetDeck(int pDeck)
    {

        // Concatenating with string.Empty turns USERGAMEID into form text whatever its type.
        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = "/secure_api/dungeons/setdeck.php";

        string pUrl = FastLinks.fastLink.HOST + host;
        WWWForm form = new WWWForm();
        form.AddField("userid", uid);
        form.AddField("token", token);
        form.AddField("decknum", pDeck);

        GameObject ob_spinner = null;
        ob_spinner = FMessageBox.mb.ShowSpinner(passCanvas);

        UnityWebRequest www1 = UnityWebRequest.Post(pUrl, form);
        www1.timeout = PlayerStatus.TIMEOUT;
        // Waits for the request to finish or reach PlayerStatus.TIMEOUT. The spinner is ended
        // right after, on every outcome.
        yield return www1.Send();

        FMessageBox.mb.EndSpinner(ob_spinner);


        bool isSuccss = false;

        //is error
        if (www1.isError)
        {
            // Transport failures go to the shared host error handler and skip parsing.
            GameOffManage.gamemanage.OnHostError();
        }
        else
        {
            //no error
            string json = www1.downloadHandler.text;

            JsonData data = null;
            try
            {
                //parse json
                data = JsonMapper.ToObject(json);

                // The reply's error field carries the status, including the success value. A reply
                // without that field leaves isSuccss false and shows nothing.
                if (FMessageBox.mb.JsonDataContainsKey(data, "error"))
                {
                    string b_error = (string)data["error"];

                    if (b_error.Equals("invaild_user"))
                    {
                        GameOffManage.gamemanage.OnLoginInvaild(json);
                    }
                    else if (b_error.Equals("no_access"))
                    {
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "Invaild Request: please try again!", passCanvas, null);
                    }
                    else if (b_error.Equals("server_error"))
                    {
                        // server_error replies supply their own title, text and s_control. When
                        // s_control is 1, the message's callback sends the user home.
                        string title = ((JsonData)data["s_title"]).ToString();
                        string body = ((JsonData)data["s_text"]).ToString();
                        string s_control = ((JsonData)data["s_control"]).ToString();

                        FMessageBox.mb.Show_MessageBoxInfo(title, body, passCanvas, (a) =>
                        {
                            if (s_control.Equals("1"))
                            {
                                switchScene.OpenScene("sceneHome");
                                return;
                            }
                        });
                    }
                    else if (b_error.Equals("success"))
                    {

                        isSuccss = true;

                    }
                    else
                    {
                        // Any other status shows a generic error and returns home.
                        FMessageBox.mb.Show_MessageBoxInfo("Error", "There was problem with this request, try again!", passCanvas, (a) =>
                        {
                            switchScene.OpenScene("sceneHome");
                            return;
                        });
                    }
                }

            }
            catch (System.Exception e)
            {
                // Reached on malformed JSON or a missing or mistyped field, for example a
                // server_error reply without s_title. Shows the host error message and returns
                // home.
                FMessageBox.mb.Show_MessageBoxInfo(DataErrors.dataError.ErrorHostTitle, DataErrors.dataError.ErrorHostBody, passCanvas, (a) =>
                {
                    switchScene.OpenScene("sceneHome");
                    return;
                });
                Debug.Log("expection: " + e);
            }


            // For example, pDeck 2 labels both texts Deck 2 before the dungeon scene reloads.
            if (isSuccss)
            {
                textCurrentDeckButton.text = "Deck " + pDeck;
                textCurrentDeck.text = "Deck " + pDeck;

                FMessageBox.mb.Show_MessageBoxInfo("Success", "Deck changed to "+pDeck+", press ok to continue.", passCanvas, (xa) =>
                {
                    switchScene.OpenScene("sceneDunegons");
                    return;
                });

            }
        }//end of on post

    }

}
