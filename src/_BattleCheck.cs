/*
 * Asks the server whether the player's battle can be entered, then loads the matching scene.
 * CheckBattle starts the DoCheck coroutine. DoCheck sends a GET request built from the user id and
 * session token and shows a spinner while it waits. It then reads the "error" field of the JSON
 * reply and maps its value either to one of the three configured scene names or to a login or
 * host-error handler. Scenes load asynchronously in Single mode, which replaces the current scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class _BattleCheck : MonoBehaviour
{
    private Transform passCanvasObject;
    public GameObject passCanvas;
    public string SceneBattleName, NoBattleSceneName, NoGuildSceneName;

    void Start()
    {
        // When no canvas is assigned, the parent transform becomes the host object for the
        // spinner.
        if (passCanvas == null)
        {
            passCanvasObject = this.transform.parent.transform;
        }
        else
        {
            passCanvasObject = passCanvas.transform;
        }
    }

    public void CheckBattle()
    {
        StartCoroutine(DoCheck());
    }

    public IEnumerator DoCheck()
    {
        // Every outcome, including success, is read from the reply's "error" key.
        string errorInvaildUser = "invaild_user";
        string errorNoAccess = "no_access";
        string successSuccess = "success";
        string errorNoGuild = "no_guild";
        string errorNoBattle = "no_battle";
        string errorEnded = "battle_ended";

        string uid = string.Empty + FastDataManager.fastData.USERGAMEID;
        string token = FastDataManager.fastData.SESSION;

        string host = FastLinks.fastLink.HOST + "/secure_api/thebattle/check_battle.php?";
        string pUrl = host + "userid=" + uid + "&token=" + token;

        GameObject ob_spinner = FMessageBox.mb.ShowSpinner(passCanvasObject.gameObject);
        UnityWebRequest www1 = UnityWebRequest.Get(pUrl);
        www1.timeout = PlayerStatus.TIMEOUT;
        yield return www1.Send();

        // The spinner is removed as soon as the request returns, so it clears on both the error
        // and the reply path.
        FMessageBox.mb.EndSpinner(ob_spinner);
        JsonData mData = null;
        // A network or HTTP failure goes to OnHostError and ends the coroutine.
        if (www1.isError)
        {
            GameOffManage.gamemanage.OnHostError();
            yield break;
        }
        else
        {
            // This stays false if parsing throws or the reply has no "error" key. In that case the
            // coroutine ends with no scene change and no handler called.
            bool hasDx = false;
            try
            {
                mData = JsonMapper.ToObject(www1.downloadHandler.text);
                if (FMessageBox.mb.JsonDataContainsKey(mData, "error"))
                {
                    hasDx = true;
                }
            }
            catch (System.Exception x)
            {
                Debug.Log(string.Empty + x);
            }

            if (hasDx)
            {
                string getResult = (string)mData["error"];
                if (getResult == errorInvaildUser)
                {
                    GameOffManage.gamemanage.OnLoginInvaild(www1.downloadHandler.text);
                }
                else if (getResult == errorNoAccess)
                {
                    // no_access only logs, and the player stays in the current scene.
                    Debug.Log("user has no access");
                }
                else if (getResult == errorNoBattle)
                {
                    Debug.Log("no battle currently on");
                    LoadSceneX(NoBattleSceneName);
                }
                else if (getResult == errorEnded)
                {
                    Debug.Log("this battle has ended already, server should remove");
                    LoadSceneX(NoBattleSceneName);
                }
                else if (getResult == successSuccess)
                {
                    LoadSceneX(SceneBattleName);
                }
                else if (getResult == errorNoGuild)
                {
                    LoadSceneX(NoGuildSceneName);
                }
                else
                {
                    // Any value not listed above is only logged.
                    Debug.Log("host error");
                }
            }
        }
    }

    private void LoadSceneX(string pName)
    {
        // Single mode unloads the loaded scenes, including the one holding this component.
        SceneManager.LoadSceneAsync(pName, LoadSceneMode.Single);
    }
}
